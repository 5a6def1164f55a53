/*
 * Each Update takes the NPC's speechLabel as the lookup name, fetches that name's FavoriteData
 * from User.userData, and shows its value in haogan_text. The HaoGan methods read and write that
 * cached record, so at least one Update must have run before they are called.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;

public class Persion : MonoBehaviour
{
    protected string name;

    protected string displayName;

    protected int haogan_key;

    protected FavoriteData favoriteData;

    public NPC npc;

    public Text haogan_text;

    // Start is called before the first frame update
    void Start()
    {
        displayName = npc.speechLabel;
    }

    // Update is called once per frame
    void Update()
    {
        name = npc.speechLabel;
        favoriteData = User.userData.GetFavoriteData(name);

        if (haogan_text != null)
        {
            haogan_text.text = GetHaoGan() + "";
        }
    }

    public void SetName(string name)
    {
        // Update overwrites name from speechLabel every frame, so a value set here lasts only
        // until the next frame.
        this.name = name;
    }

    public string GetName()
    {
        return this.name;
    }

    public void SetDisplayName(string name)
    {
        displayName = name;
    }

    public string GetDisplayName()
    {
        return UITranslatePage.DoTranslate(displayName);
    }

    public void SetHaoGan(int value)
    {
        favoriteData.value = value;
    }

    public int GetHaoGan()
    {
        return favoriteData.value;
    }

    public void IncHaoGan(int value)
    {
        var hg = GetHaoGan();
        // Example: with 10 stored, IncHaoGan(5) stores 15.
        SetHaoGan(hg + value);
    }

    public void DecHaoGan(int value)
    {
        var hg = GetHaoGan();
        SetHaoGan(hg - value);
    }

    /// <summary>
    /// Passes the result out through the GL_RET_VALUE global boolean; a stored value of 15 against
    /// a threshold of 15 gives true.
    /// </summary>
    public void CheckHaoganEnough(int value)
    {
        if (GetHaoGan() >= value)
        {
            GlobalVariables.SetBooleanValue(GlobalVariablesManager.GL_RET_VALUE, true);
        }
        else
        {
            GlobalVariables.SetBooleanValue(GlobalVariablesManager.GL_RET_VALUE, false);
        }
    }

    // GlobalVariables functions
    public void SetBooleanValue(int key, bool value)
    {
        GlobalVariables.SetBooleanValue(key, value);
    }

    public bool GetBooleanValue(int key)
    {
        return GlobalVariables.GetBooleanValue(key);
    }
}
