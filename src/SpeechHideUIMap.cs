/*
 * Keeps a static map of SpeechHideUI objects that have hidden themselves, and shows them again.
 * storyLevel 0 means normal play, 1 is set by StartStory and 2 by EndStory. Update reactivates the
 * mapped objects and clears the map when the level is 0 and no speech is running, or at level 2,
 * which it then sets back to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeechHideUIMap : MonoBehaviour
{
    private static SpeechHideUIMap inst;
    public static SpeechHideUIMap GetInst()
    {
        return inst;
    }
    public static Dictionary<string, SpeechHideUI> map = new Dictionary<string, SpeechHideUI>();
    public static int storyLevel = 0;
    public static void ResetStoryLevel()
    {
        storyLevel = 0;
        // Clearing here drops the hidden objects without reactivating them.
        map.Clear();
    }
    // Start is called before the first frame update
    void Start()
    {
        inst = this;
    }

    // Update is called once per frame
    void Update()
    {
        if(storyLevel == 0  &&GlobalVariablesManager.IsOnSpeech() == false)
        {
            if (map != null && map.Count > 0)
            {
                foreach (SpeechHideUI speechHideUI in map.Values)
                {
                    speechHideUI.gameObject.SetActive(true);
                }
                map.Clear();
                UnityEngine.Debug.Log("Map has been cleared.");
                return;
            }
        }
        else if(storyLevel == 2)
        {
            if(map != null && map.Count > 0)
            {
                foreach (SpeechHideUI speechHideUI in map.Values)
                {
                    speechHideUI.gameObject.SetActive(true);
                }
                map.Clear();
                UnityEngine.Debug.Log("Map has been cleared.");
            }
            // Level 2 lasts until the next run of this Update.
            storyLevel = 0;
        }
    }
    public void StartStory()
    {
        storyLevel = 1;
    }
    public void EndStory()
    {
        storyLevel = 2;
    }
}
