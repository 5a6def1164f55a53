using UnityEngine;

/// <summary>
/// Holds the camera used for captures.
/// </summary>
public class CameraTarget : MonoBehaviour
{

    public Camera captureCamera;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
