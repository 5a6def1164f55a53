/*
 * Pins the object to its starting local pose. Update restores the recorded local position every
 * frame, and restores the local rotation whenever no tagged collision is in progress. The
 * collision callbacks set and clear that flag when the other object's tag is in collisionTags, so
 * physics can tilt the object only while it touches such an object.
 */
using UnityEngine;

public class BounceEffect : MonoBehaviour
{
    public float effectDuration = 0.1f; // Duration unused to effect
    public float rotationForce = 100f;

    public string name = "";
    public bool rev;
    private bool isBouncing;
    private bool isInCollision;
    public CapsuleCollider[] colliders;
    public string[] collisionTags = { "Body", "Arm" };
    private Rigidbody rb;
    private Vector3 lastWorldPosition;
    private Quaternion targetRotation;
    private Quaternion originalRotation;
    private Vector3 originalPosition;
    private float lastCollisionTime; // The time of the last collision
    private float current;
    private float nextTime;

    void Start()
    {
        // Store the original rotation of the object
        originalRotation = transform.localRotation;
        originalPosition = transform.localPosition;

        // Only a null array triggers this lookup; an empty array set in the inspector stays empty.
        if (colliders == null)
        {
            colliders = this.GetComponents<CapsuleCollider>();
        }

        rb = GetComponent<Rigidbody>();
        Debug.Log(" len = " + colliders.Length);
    }

    void Update()
    {
        current += Time.deltaTime;

        // Restore the rotation when not colliding
        if (!isInCollision)
        {
            transform.localRotation = originalRotation;
        }

        // Runs on every frame, so the position is held even during a collision.
        transform.localPosition = originalPosition;
    }

    void OnCollisionExit(Collision collision)
    {
        Debug.Log("exit");

        foreach (var item in collisionTags)
        {
            if (collision.gameObject.CompareTag(item))
            {
                // A single exit by any listed tag clears the flag, even if another listed object
                // is still touching.
                this.isInCollision = false;
                transform.localRotation = originalRotation;
                return;
            }
        }
    }


    void OnCollisionEnter(Collision collision)
    {
        Debug.Log(" enter ");
        foreach (var item in collisionTags)
        {
            if (collision.gameObject.CompareTag(item))
            {
                this.isInCollision = true;
                return;
            }
        }
    }
}
