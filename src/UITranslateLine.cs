/*
 * Holds one entry mapping key to name, which is read only from objects that have no children.
 */
using UnityEngine;

public class UITranslateLine : MonoBehaviour
{
    public string key;
    public string name;
}
