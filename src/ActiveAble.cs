/*
 * Each frame, forces the active state of the proxy's returned object to match show, skipping
 * frames where it returns null.
 */
using UnityEngine;

public class ActiveAble : MonoBehaviour
{
    public TargetProxy target;
    public bool show = true;
    void Start()
    {

    }

    void Update()
    {
        if (target.GetTarget() != null)
        {
            target.GetTarget().SetActive(show);
        }
    }

}
