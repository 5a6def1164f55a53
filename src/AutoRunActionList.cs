/*
 * With autoRun on, an active proxy object fires its action list once and is then deactivated; Play
 * re-arms it.
 */
using UnityEngine;

public class AutoRunActionList : MonoBehaviour
{

    public string key;
    public SceneActionProxy proxy;

    public bool autoRun;
    void Start()
    {
        
    }

    void Update()
    {
        if (autoRun && proxy.gameObject.active)
        {
            proxy.Call();
            proxy.gameObject.SetActive(false);
        }
    }

    public void Play()
    {
        proxy.gameObject.SetActive(true);
    }
}
