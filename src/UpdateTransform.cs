/*
 * Each frame, copies target's world position and rotation onto this object while target is set.
 */
using UnityEngine;

public class UpdateTransform : MonoBehaviour
{
    public GameObject target;
    private void Update()
    {
        if(target != null)
        {
            this.transform.position = target.transform.position;
            this.transform.rotation = target.transform.rotation;
        }
    }
}
