/*
 * Follows a chain of TargetProxy components from target and returns the first object that has
 * none. An exception while doing so, for example an unassigned target, gives null. For a chain A →
 * B (proxy) → C, the result is C.
 */
using UnityEngine;

public partial class TargetProxy : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public GameObject GetTarget()
    {
        try
        {
            if (target.GetComponent<TargetProxy>() != null)
            {
                return target.GetComponent<TargetProxy>().GetTarget();
            }else
            {
                return target;
            }
        }
        catch (System.Exception)
        {

        }
        return null;
    }
}
