using UnityEngine;

/// <summary>
/// Scales the object uniformly from 1 to maxScale over inflateTime seconds, then stops changing it.
/// </summary>
public class BalloonInflate : MonoBehaviour
{
    public float inflateTime = 3f; // Time to fully inflate the balloon
    public float maxScale = 2f; // Maximum scale of the balloon

    private float startTime;
    private bool isFinished = false;


    void Start()
    {
        startTime = Time.time;
    }

    void Update()
    {
        if (!isFinished)
        {
            float elapsedTime = Time.time - startTime;
            // Lerp clamps t at 1, so a late frame still ends exactly at maxScale; an inflateTime
            // of zero makes t infinite, which also clamps.
            float t = elapsedTime / inflateTime;

            // Interpolate between initial scale (1, 1, 1) and max scale
            transform.localScale = Vector3.one * Mathf.Lerp(1f, maxScale, t);

            // Stop the script once the balloon is fully inflated
            if (elapsedTime >= inflateTime)
            {
                isFinished = true;
            }
        }
    }
}
