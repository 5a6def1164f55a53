/*
 * Each frame copies isTalk into the bool parameter key. When target leads to an Animator, only
 * that Animator is set, and the target's TalkAble is flagged as driven from here. Otherwise this
 * object's own animator is set, unless another TalkAble has flagged this one. The flag stops this
 * component from overwriting the value the other one writes.
 */
using UnityEngine;

public class TalkAble : MonoBehaviour
{

    public Animator animator;

    public TargetProxy target;

    public string key;
    public bool isTalk;
    public bool isTriggerByOther;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void SetTalk(bool rs)
    {
        this.isTalk = rs;
    }

    void Update()
    {
        if (isTalk)
        {
            if (target != null && target.GetTarget().GetComponent<Animator>() != null)
            {
                target.GetTarget().GetComponent<Animator>().SetBool(key, true);
                if (target.GetTarget().GetComponent<TalkAble>() != null)
                {
                    target.GetTarget().GetComponent<TalkAble>().isTriggerByOther = true;
                }
            }
            else if (!isTriggerByOther)
            {
                animator.SetBool(key, true);
            }
        }
        else
        {
            // This branch clears the flag again, so the target goes back to driving its own
            // animator.
            if (target != null && target.GetTarget().GetComponent<Animator>() != null)
            {
                target.GetTarget().GetComponent<Animator>().SetBool(key, false);
                if (target.GetTarget().GetComponent<TalkAble>() != null)
                {
                    target.GetTarget().GetComponent<TalkAble>().isTriggerByOther = false;
                }
            }
            else if (!isTriggerByOther)
            {
                animator.SetBool(key, false);
            }
        }
    }
}
