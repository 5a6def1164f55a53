using UnityEngine;

public class ObjectScaler : MonoBehaviour
{
    public float scaleFactor = 2.0f; // 缩放倍数

    private Vector3 initialScale;
    private Vector3 initialPosition;

    void Start()
    {
        // Multiplies world scale but writes local scale, so under a scaled parent the result
        // differs; e.g. parent 2, lossy 2, factor 2 gives local 4 and world 8.
        initialScale = transform.lossyScale;
        Change();
    }

    void Change()
    {
        Vector3 newScale = initialScale * scaleFactor;
        transform.localScale = newScale;
        Debug.Log ("gls="+transform.lossyScale.ToString());
    }
}
