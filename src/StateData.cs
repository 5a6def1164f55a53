/*
 * Plays one Animator state and, for repeatable entries, keeps a bool parameter on while running,
 * allowing at most one Play per interval seconds.
 */
using UnityEngine;

public class StateData : MonoBehaviour
{

    public bool isOnce = true;

    public bool isStop = true;

    public string name;

    public string key;
    private float time;

    public float interval;
    private float current;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        current += Time.deltaTime;
    }

    public void Play(Animator animator)
    {
        // Example: with interval 2 and the last play at current 5, a call at 6 returns early and a
        // call at 7 plays. A stopped entry is never held back.
        if (!isStop && current - time < interval)
        {
            return;
        }
        time = current;


        animator.Play(name);
        if (!isOnce)
        {
            isStop = false;
            if (key != null && key.Length > 0)
            {
                animator.SetBool(key, true);
            }
        }
    }

    public void StopAnim(Animator animator)
    {
        time = 0;
        if (!isOnce)
        {
            isStop = true;
            if (key != null && key.Length > 0)
            {
                animator.SetBool(key, false);
            }
        }
    }
}
