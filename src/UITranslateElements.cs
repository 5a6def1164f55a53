using UnityEngine;
using UnityEngine.UI;

public class UITranslateElements : MonoBehaviour
{
    // Start is called before the first frame update
    TextMesh text;
    void Start()
    {
        text = GetComponent<TextMesh>();
        if(text != null) {
            text.text = UITranslatePage.DoTranslate(text.text);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
