/*
 * Shows a tip text over a background and makes the text drift upward. Start registers the instance
 * for GetInst, records the text's starting position and hides the tip. OnShow resets that
 * position, fills ${key} placeholders from GlobalDataManager and translates the message. Update
 * then moves the text each frame through its Rigidbody2D.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GlobalTipManager : MonoBehaviour
{
    private static GlobalTipManager inst;
    public Image bg;
    public Text text;
    private Vector3 originPos;
    public static GlobalTipManager GetInst() { 
        return inst;
    }

    // Start is called before the first frame update
    void Start()
    {
        inst=this;
        originPos = text.transform.position;
        OnHide();
    }

    // Update is called once per frame
    void Update()
    {
        Rigidbody2D rb = text.GetComponent<Rigidbody2D>();
        // Speed is 300 units per second. The text needs a Rigidbody2D, or rb is null and this
        // line throws.
        Vector2 force = rb.position + new Vector2(0,1) *  300  * Time.deltaTime;
        rb.MovePosition(force);
    }
    
    public void OnShow(string message) { 
        bg.gameObject.SetActive(true);
        text.gameObject.SetActive(true);
        text.transform.position = originPos;
        string str = message;
        int index = -1;
        int from = 0;
        Dictionary<string, string> keyValues = new Dictionary<string, string>();
        // Example: "goto ${scene_name}" finds "${" at 5 and "}" at 17, so substr is
        // "${scene_name}", subkey is "scene_name", and the search resumes at 18.
        while ((index = str.IndexOf("${", from)) != -1)
        {
            int end = str.IndexOf("}",index+2);
            if (end == -1) { 
                // An unclosed "${" ends the scan, and placeholders found before it are still
                // replaced.
                break;
            }
            int length = end- index + 1;
            string substr=str.Substring(index, length);
            string subkey = substr.Substring(2, substr.Length - 3);
            from = end + 1;
            string val = GlobalDataManager.GetInst().GetData(subkey);
            // Keying by the whole token means a repeated placeholder is looked up once, and
            // Replace then fills every occurrence.
            keyValues[substr] = val;
        }

        // The message is translated with its tokens still in it, so a translation must keep the
        // ${...} tokens for substitution to work. The result is translated again afterwards.
        str = UITranslatePage.DoTranslate(str);

        foreach (string key in keyValues.Keys) {
            str = str.Replace(key, keyValues[key]);
        }
        text.text = UITranslatePage.DoTranslate(str);

    }
    public void OnHide() {
        bg.gameObject.SetActive(false);
        text.gameObject.SetActive(false);
    }

    public void OnShowWithLastDialog() {
        // Shows the last dialog line stored in AC, translated, without placeholder substitution.
        string result = AC.GlobalVariables.GetStringValue(GlobalVariablesManager.GL_LAST_DIALOG);
        bg.gameObject.SetActive(true);
        text.gameObject.SetActive(true);
        text.transform.position = originPos;
        text.text = UITranslatePage.DoTranslate(result);
    }
}
