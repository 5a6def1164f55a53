/*
 * Makes a sprite respond to hover and click. While the global speech flag is set, the sprite is
 * hidden by zeroing its scale, and the original scale is restored when speech ends. Hover tints it
 * and shows tips through GlobalTipManager. Mouse down runs actionList unless the sprite is
 * disabled or AC is paused, first passing sceneName to globalDataManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SpriteListener : MonoBehaviour, IPointerClickHandler
{
    public GlobalDataManager globalDataManager;

    /// <summary>
    /// Holds the saved scale and also marks state: a z of zero means nothing is saved and the
    /// sprite is not hidden.
    /// </summary>
    private Vector3 scale = new Vector3(0.0f, 0.0f, 0.0f);
    public string sceneName;
    public AC.ActionList actionList;
    public string tips = "";

    public bool isOnSpeechDisable=true;
    private bool enable = true;

    public bool isAutoDisable = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(GlobalVariablesManager.IsOnSpeech() == true)
        {
            // The scale is saved only on the first frame of speech; after that z is nonzero and
            // this is skipped.
            if(scale.z == 0)
            {
                Debug.Log("hide me");
                scale = this.gameObject.transform.localScale;
                this.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            }
            // With isAutoDisable, the enable flag follows the speech flag. Otherwise it stays as
            // Disable and Enable last set it.
            if (isAutoDisable)
            {
                Disable();
            }
        }
        else
        {
            if(scale.z != 0)
            {
                this.gameObject.transform.localScale = scale;
                scale = new Vector3(0.0f, 0.0f, 0.0f);
                Debug.Log("show me");
            }
            if (isAutoDisable)
            {
                Enable();
            }
        }

        // When isOnSpeechDisable is false, the scale is restored in the same Update that zeroed
        // it, so the sprite never renders hidden. The hide and show messages are logged on every
        // speech frame.
        if(!isOnSpeechDisable)
        {
            if(scale.z != 0)
            {
                this.gameObject.transform.localScale = scale;
                scale = new Vector3(0.0f, 0.0f, 0.0f);
                Debug.Log("show me 222");
            }
        }
    }

    public void OnMouseEnter()
    {
        if (this.enable == false)
        {
            return;
        }
        // Tints the sprite light yellow. OnMouseExit sets it back to white, not to any earlier
        // color.
        this.GetComponent<SpriteRenderer>().color = new Color(0.9811f, 0.978f, 0.833f, 1f);
        GlobalTipManager.GetInst().OnShow(tips);
    }

    public void Disable()
    {
        enable = false;
    }

    public void Enable()
    {
        enable = true;
    }

    public void OnMouseExit()
    {
        // This does not check enable, so leaving the sprite always resets the tint and hides the
        // tip.
        this.GetComponent<SpriteRenderer>().color = Color.white;
        GlobalTipManager.GetInst().OnHide();
    }

    public void OnClick()
    {
        Debug.Log("click me");
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("Sprite clicked!");
    }
    public void OnMouseDown()
    {
        if (enable == false)
        {
            return;
        }
        // Clicks are ignored while AC's game state is Paused.
        if (AC.KickStarter.stateHandler.gameState == AC.GameState.Paused)
        {
            return;
        }
        Debug.Log("click me 2222 " + sceneName);
        if (actionList)
        {
            if(globalDataManager != null && sceneName != null && sceneName.Length > 0)
            {
                // The data is set before Interact, so it is already stored when the action list
                // runs.
                globalDataManager.SetData(sceneName);
            }
            actionList.Interact();
        }
    }
}
