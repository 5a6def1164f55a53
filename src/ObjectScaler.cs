using UnityEngine;

public class ObjectScaler : MonoBehaviour
{
    public float scaleFactor = 2.0f; // 缩放倍数

    private Vector3 initialScale;
    private Vector3 initialPosition;

    void Start()
    {
        // Multiplies the local scale, so the world scale is also the factor times the original
        // under a scaled parent; e.g. parent 2, local 1, factor 2 gives local 2 and world 4.
        initialScale = transform.localScale;
        Change();
    }

    void Change()
    {
        Vector3 newScale = initialScale * scaleFactor;
        transform.localScale = newScale;
        Debug.Log ("gls="+transform.lossyScale.ToString());
    }
}
