/*
 * Sets up each scene when it starts and then keeps the scene's background in step every frame.
 * Start clears the sprite, forces screen mode and orientation, and runs the onInitActions list
 * with game time frozen. Update shows or hides trailObj from PlayerVersion.IS_TRAIL. Outside the
 * scene named "Title", Update also copies SceneListener's width, height and sprite into bg and
 * spriteRenderer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EnvManager : MonoBehaviour
{
    public Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
    static private EnvManager inst;
    public SpriteRenderer spriteRenderer;
    public GameObject bg;
    public AC.ActionList onCheck;
    private bool isChecked = false;

    private bool inited = false;

    public SceneActionProxy[] onInitActions;
    public SceneActionProxy[] onUpdateActions;
    public GameObject trailObj;


    static public EnvManager GetInst()
    {
        return inst;
    }

    private void Start()
    {
        Debug.Log("on start init");
        spriteRenderer.sprite = null;
        Screen.SetResolution(1920, 1080, true); // 设置分辨率为1920x1080，全屏
        Screen.orientation = ScreenOrientation.LandscapeLeft; // 设置屏幕方向为横屏
        OnInit();
    }

    public void OnCheck()
    {
    }

    private void OnInit()
    {
        // Game time is frozen while the init actions run and set back to exactly 1 at the end, so
        // any time scale set earlier is replaced.
        Time.timeScale = 0;
        UnityEngine.SceneManagement.Scene currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        // IS_INTITLE records whether the active scene is named "Title"; MoneyText reads it to hide
        // the money display.
        if ("Title" == currentScene.name)
        {
            AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.IS_INTITLE, true);
        }
        else
        {
            AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.IS_INTITLE, false);
        }

        // AC boolean global 8 is set true here and read again before each action, so an action
        // that sets it false stops the later actions in the array from running.
        AC.GlobalVariables.SetBooleanValue(8, true);
        for (int ii = 0; ii < onInitActions.Length; ++ii){
            if (AC.GlobalVariables.GetBooleanValue(8) == true)
            {
                onInitActions[ii].Call();
            }
        }


        inited = true;
        Time.timeScale = 1;
    }

    private void Update()
    {
        if(trailObj != null)
        {
            if (PlayerVersion.IS_TRAIL)
            {
                trailObj.SetActive(true);
            }
            else
            {
                trailObj.SetActive(false);
            }
        }

        UnityEngine.SceneManagement.Scene currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        if (!("Title" == currentScene.name))
        {
            // This needs a live SceneListener and a RectTransform on bg. SceneListener fixes its
            // size at 1280x720, and that size is copied here every frame.
            bg.GetComponent<RectTransform>().sizeDelta = new Vector2(SceneListener.GetInst().width, SceneListener.GetInst().height);
            spriteRenderer.sprite = SceneListener.GetInst().sprite;
        }
        OnCheck();
    }


    public void StartSpeech()
    {
        GlobalVariablesManager.SetOnSpeech(true);
    }

    public void EndSpeech()
    {
        GlobalVariablesManager.SetOnSpeech(false);
    }
}
