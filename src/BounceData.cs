/*
 * Holds one BounceEffect reference; both Unity callbacks have empty bodies.
 */
using UnityEngine;

public class BounceData : MonoBehaviour
{
    public BounceEffect target;

    void Start()
    {
    }

    void Update()
    {
    }
}
