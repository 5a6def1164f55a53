/*
 * Gives names to Adventure Creator global variable IDs and offers static helpers to read and write
 * them. Init resets the variables only once per run, guarded by the static isInited flag, and also
 * resets the story level, the speech flag and the user data. The speech flag is kept in a static
 * field rather than an AC variable. EnvManager sets the flag and SpriteListener reads it.
 */
using UnityEngine;
using AC;
using UnityEngine.U2D;

//不要在update里面直接修改go.

public class GlobalVariablesManager : MonoBehaviour
{
    static bool isOnSpeech = false;
    public static bool isInited = false;

    /// <summary>
    /// Each ID must be used with the value type its helpers use: boolean for 0, 1, 2, 5 and 10;
    /// string for 3, 4 and 7; float for 11.
    /// </summary>
    public static int IS_INTITLE = 0;
    public static int GL_RET_VALUE = 1;
    public static int WHILE_BREAK_TAG = 2;
    public static int GL_BACK_LOG = 3;
    public static int GL_LAST_DIALOG = 4;
    public static int IS_RIVER = 5;
    public static int GL_MONEY = 6;

    public static int GL_USER_SAVE = 7;
    public static int FIRST_PLAYER = 10;
    public static int GAME_TIME = 11;

    // Use this for initialization
    void Start()
    {
        //检查存档全局变量
        Init();
    }

    public static void Init()
    {
        // Unless isInited is set false again, later calls return here at once, including the call
        // made from SceneListener.ResetGlobal.
        if (isInited)
        {
            return;
        }
        isInited = true;

        GlobalVariables.SetBooleanValue(GL_RET_VALUE, false, true);
        GlobalVariables.SetBooleanValue(WHILE_BREAK_TAG, false, true);
        GlobalVariables.SetStringValue(GL_BACK_LOG, "", true);
        GlobalVariables.SetStringValue(GL_LAST_DIALOG, "", true);
        GlobalVariables.SetBooleanValue(IS_RIVER, false, true);
        GlobalVariables.SetStringValue(GL_USER_SAVE, "", true);
        // FIRST_PLAYER starts true. Only ChangeFirstPlayer sets it false, and in this class only
        // Init sets it back to true.
        GlobalVariables.SetBooleanValue(FIRST_PLAYER, true, true);
        GlobalVariables.SetFloatValue(GAME_TIME, 0, true);
        SpeechHideUIMap.ResetStoryLevel();
        SetOnSpeech(false);
        Debug.Log("re init datas ....");
        // The user data is replaced only after the AC variables have been reset.
        User.userData = new UserData();

    }

    // Update is called once per frame
    void Update()
    {
    }

    public static bool IsOnSpeech()
    {
        return isOnSpeech;
    }

    public static void SetOnSpeech(bool value)
    {
        isOnSpeech = value;
    }

    public static void SetTrueResult()
    {
        GlobalVariables.SetBooleanValue(GL_RET_VALUE, true, true);

    }

    public static void SetFalseResult()
    {
        GlobalVariables.SetBooleanValue(GL_RET_VALUE, false, true);

    }

    public static void SetWhileBreak()
    {
        GlobalVariables.SetBooleanValue(WHILE_BREAK_TAG, true, true);
    }

    public static void SetWhileNotBreak()
    {
        GlobalVariables.SetBooleanValue(WHILE_BREAK_TAG, false, true);
    }

    public static bool IsFirstPlayer()
    {
        return GlobalVariables.GetBooleanValue(FIRST_PLAYER);
    }

    public static void ChangeFirstPlayer()
    {
        GlobalVariables.SetBooleanValue(FIRST_PLAYER, false, true);
    }

    public static void UpdateGameTime(float time)
    {
        GlobalVariables.SetFloatValue(GAME_TIME, time, true);
    }

    public static float GetGameTime()
    {
        return GlobalVariables.GetFloatValue(GAME_TIME, true);
    }
}
