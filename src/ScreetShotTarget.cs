/*
 * Forwards StartToTake to the ScreenShotV2 components whose objects are active, but only when
 * exactly one of them was active at Start; otherwise the call does nothing.
 */
using UnityEngine;

public class ScreetShotTarget : MonoBehaviour
{
    public ScreenShotV2[] targets;
    bool inited;
    // Start is called before the first frame update
    void Start()
    {
        if(targets.Length == 0)
        {
            return;
        }
        int count = 0;
        for(int i = 0; i < targets.Length; i++)
        {
            if (targets[i].gameObject.active == true)
            {
                count++;
            }
        }
        if (count == 1)
        {
            inited = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void StartToTake()
    {
        if(inited == false)
        {
            return;
        }
        // The active state is checked again here, so the target that is active at call time is the
        // one triggered.
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].gameObject.active == true)
            {
                targets[i].StartToTake();
            }
        }
    }
}
