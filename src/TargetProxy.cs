/*
 * A component whose public GameObject field can be assigned in the Unity inspector.
 */
using UnityEngine;

public partial class TargetProxy : MonoBehaviour
{
    public GameObject target;
}
