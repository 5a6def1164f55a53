using UnityEngine;
using UnityEngine.UI;
public class UITranslateElement : MonoBehaviour
{
    // Start is called before the first frame update
    Text text;
    void Start()
    {
        text = GetComponent<Text>();
        if(text != null) {
            text.text = UITranslatePage.DoTranslate(text.text);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(text != null) {
            text.text = UITranslatePage.DoTranslate(text.text);
        }
    }
}
