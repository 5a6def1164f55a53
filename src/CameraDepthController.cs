/*
 * Each frame sets the sibling camera's depth from depthSwitch; at depth 10 it draws after, and so
 * over, cameras of lower depth.
 */
using UnityEngine;

public class CameraDepthController : MonoBehaviour
{
    private Camera mainCamera;
    public bool depthSwitch = false;

    void Start()
    {
        mainCamera = GetComponent<Camera>();
        if (mainCamera == null)
        {
            Debug.LogError("Camera component not found on the same GameObject as the script!");
        }
    }

    void Update()
    {
        if (mainCamera != null)
        {
            mainCamera.depth = depthSwitch ? 10 : -1;
        }
    }
}
