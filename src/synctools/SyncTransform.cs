/*
 * Serializable pair of a source and a target Transform, editable in the Inspector.
 */
using UnityEngine;
namespace synctools
{
    [System.Serializable]
    public class SyncTransform
    {
        public Transform source;
        public Transform target;
    }
}
