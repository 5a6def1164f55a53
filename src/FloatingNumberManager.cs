/*
 * Numbers passed to ShowNumber go into a queue, and Update shows them one at a time, at least
 * intervalBetweenNumbers seconds apart. Each one becomes a temporary TextMesh object at
 * defaultPosition that drifts along direction on a Rigidbody2D with no gravity. The object is
 * destroyed after displayTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloatingNumberManager : MonoBehaviour
{
    public Vector3 defaultPosition = Vector3.zero;
    public Vector3 direction = Vector3.up;
    public Vector3 scale = Vector3.zero;
    public float intervalBetweenNumbers = 0.3f;
    public float displayTime = 1f;

    private float lastNumberTime;
    private Queue<FloatingNumber> numberQueue = new Queue<FloatingNumber>();

    private struct FloatingNumber
    {
        public float number;
        public Vector3 position;

        public FloatingNumber(float number, Vector3 position)
        {
            this.number = number;
            this.position = position;
        }
    }

    void Update()
    {
        // With an interval of 0.3, three numbers queued in the same frame appear at about t, t+0.3
        // and t+0.6, rounded up to whole frames. lastNumberTime starts at 0, so nothing appears
        // before Time.time reaches 0.3.
        if (numberQueue.Count > 0 && Time.time >= lastNumberTime + intervalBetweenNumbers)
        {
            SpawnNumber();
            lastNumberTime = Time.time;
        }
    }

    public void ShowNumber(float number)
    {
        FloatingNumber item = new FloatingNumber(number, defaultPosition);
        numberQueue.Enqueue(item);
    }

    void SpawnNumber()
    {
        if (numberQueue.Count > 0)
        {
            FloatingNumber item = numberQueue.Dequeue();
            GameObject textObj = new GameObject("FloatingText");
            textObj.transform.position = item.position;
            textObj.transform.localScale = scale;

            TextMesh textMesh = textObj.AddComponent<TextMesh>();
            // Zero and positive values get an explicit plus sign, so 5 shows as "+5" and 0 as
            // "+0". Negative values keep their own minus sign and are colored red.
            string text = item.number >= 0f ? string.Format("+{0}", item.number) : string.Format("{0}", item.number);
            textMesh.text = text;
            textMesh.fontSize = 24;
            textMesh.alignment = TextAlignment.Center;
            textMesh.anchor = TextAnchor.MiddleCenter;
            textMesh.color = item.number >= 0f ? Color.green : Color.red;

            Rigidbody2D body = textObj.AddComponent<Rigidbody2D>();
            body.gravityScale = 0f;
            body.velocity = direction;

            Destroy(textObj, displayTime);
        }
    }
}
