using UnityEngine;

/// <summary>
/// Marks a camera target object.
/// </summary>
public class CameraTar : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
