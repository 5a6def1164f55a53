using UnityEngine;
using UnityEngine.UI;
public class UITranslateText : MonoBehaviour
{
    public Text[] texts;
    /// <summary>
    /// Translates on the first frame instead of in Start, giving translation pages a frame to load.
    /// </summary>
    bool inited = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (inited) return;
        inited = true;
        foreach (var c in texts) { 
            c.text = UITranslatePage.DoTranslate(c.text);
        }
    }
}
