/*
 * On Start, stores itself as the instance, fixes the size to 1280x720 and takes the screen image's
 * sprite, all of which EnvManager copies every frame. Outside Title it makes the screen image
 * fully transparent. Each frame, CheckScene rewrites IS_INTITLE and tries to load user data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

public class SceneListener : MonoBehaviour
{
    static private SceneListener inst;
    public Image screen;
    public Sprite sprite;
    public float width;
    public float height;
    public bool isInited;

    static public SceneListener GetInst()
    {
        return inst;
    }

    private void Start()
    {
        inst = this;
        Scene scene = SceneManager.GetActiveScene();


        // 获取RectTransform组件
        RectTransform rectTransform = screen.gameObject.GetComponent<RectTransform>();
        // The size is fixed here rather than read from the RectTransform.
        width = 1280;
        height = 720;


        
        sprite = screen.sprite;

        if (!("Title" == scene.name))
        {
            Color tmp = screen.color;
            tmp.a = 0;
            screen.color = tmp;
        }
        isInited = false;
    }

    // Update is called once per frame
    void Update()
    {
        CheckScene();
    }

    public void CheckScene()
    {
        string backup = AC.GlobalVariables.GetStringValue(GlobalVariablesManager.GL_USER_SAVE);
        // The flag is set false first and then true only in Title, so it matches the active scene
        // after every frame.
        AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.IS_INTITLE, false);
        Scene scene = SceneManager.GetActiveScene();
        if ("Title" == scene.name)
        {
            AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.IS_INTITLE, true);
        }

        // The load is retried every frame until User reports IsOk.
        if (!User.GetInst.IsOk())
        {
            User.GetInst.LoadUserData();
        }

        if (!isInited)
        {
            isInited = true;
        }
    }

    public void ResetGlobal()
    {
        GlobalVariablesManager.Init();
    }
}
