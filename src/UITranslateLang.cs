/*
 * Marks a language root; key names the table that is built from the root's descendants.
 */
using UnityEngine;

public class UITranslateLang : MonoBehaviour
{
    public string key;
}
