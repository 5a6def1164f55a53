using UnityEngine;

public class SpeechHideUI : MonoBehaviour
{
    // Start is called before the first frame update
    string cName;
    void Start()
    {
        // A fresh GUID gives each instance its own key in the shared static map.
        cName = System.Guid.NewGuid().ToString();
        UnityEngine.Debug.Log("this is cname = " + cName);
    }

    // Update is called once per frame
    void Update()
    {
        // Level 0 hides during speech; level 1, during a story, hides regardless. Hidden objects
        // are recorded so the map can show them again.
        if (gameObject.active && SpeechHideUIMap.storyLevel == 0 && GlobalVariablesManager.IsOnSpeech())
        {
            SpeechHideUIMap.map[cName] = this;
            gameObject.SetActive(false);
        }   
        
        if(gameObject.active && SpeechHideUIMap.storyLevel == 1)
        {
            SpeechHideUIMap.map[cName] = this;
            gameObject.SetActive(false);
        }
    }
}
