using UnityEngine;

/// <summary>
/// Swapping target here redirects every ActiveAble that uses this proxy.
/// </summary>
public class TargetProxy : MonoBehaviour
{
    public GameObject target;
    public GameObject GetTarget(){
        return target;
    }
}
