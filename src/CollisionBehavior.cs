/*
 * Reacts to hits from other CollisionBehavior objects by comparing inertia. The side with lower
 * inertia slides to the other's position and back, while the side with equal or higher inertia
 * turns to face the other and then back to its rotation from Start. Each leg lasts duration
 * seconds, so one reaction takes twice duration. Hits from the object's own capsule colliders,
 * gathered in Start, are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CollisionBehavior : MonoBehaviour
{
    public float inertia = 1f;
    private Rigidbody rb;
    public List<CapsuleCollider> collisions;
    public float maxDistance = 5f; // Maximum distance the object can move
    public float duration = 2f; // Duration of the movement
    private Coroutine moveCoroutine;
    private Quaternion startRotation; // 原始旋转角度

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        if (rb == null)
        {
            Debug.LogError("Rigidbody component is required for this script!");
        }

        // 记录原始旋转角度
        startRotation = transform.rotation;

        // Replaces any list set in the inspector; GetComponentsInChildren also returns colliders
        // on this object itself.
        collisions = new List<CapsuleCollider>(GetComponentsInChildren<CapsuleCollider>());
    }

    void OnCollisionEnter(Collision collision)
    {
        CapsuleCollider p = collision.gameObject.GetComponent<CapsuleCollider>();
        if (p == null)
        {
            return;
        }

        if (collisions.Contains(p))
        {
            return;
        }

        CollisionBehavior other = collision.gameObject.GetComponent<CollisionBehavior>();
        if (other != null)
        {
            // Example: A with inertia 1 hits B with inertia 2, so A moves while B rotates. Equal
            // values make both sides rotate.
            if (inertia < other.inertia)
            {
                // Only one move runs at a time: a new hit stops the old move part-way, and the new
                // move starts from wherever the object then is.
                if (moveCoroutine != null)
                {
                    StopCoroutine(moveCoroutine);
                }

                moveCoroutine = StartCoroutine(MoveTowardsAndBack(collision.gameObject.transform.position));
            }
            else
            {
                // 计算指向碰撞物体的方向
                Quaternion targetRotation =
                    Quaternion.LookRotation((collision.gameObject.transform.position - transform.position).normalized);
                // Rotation coroutines are not tracked, so overlapping hits run several at once,
                // and each writes the rotation every frame.
                StartCoroutine(RotateTowardsAndBack(targetRotation));
            }
        }
        else
        {
            Debug.LogWarning("Collision with object that doesn't have CollisionBehavior script.");
        }
    }

    IEnumerator MoveTowardsAndBack(Vector3 targetPosition)
    {
        float elapsedTime = 0f;
        Vector3 startPosition = transform.position;

        while (elapsedTime < duration)
        {
            float t = elapsedTime / duration;
            transform.position = Vector3.Lerp(startPosition, targetPosition, t);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Reset time for returning
        elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            float t = elapsedTime / duration;
            transform.position = Vector3.Lerp(targetPosition, startPosition, t);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator RotateTowardsAndBack(Quaternion targetRotation)
    {
        float elapsedTime = 0f;
        // Starts from the rotation recorded in Start rather than the current one, so any rotation
        // still in progress is overridden from the first frame.
        Quaternion initialRotation = startRotation;

        while (elapsedTime < duration)
        {
            float t = elapsedTime / duration;
            transform.rotation = Quaternion.Slerp(initialRotation, targetRotation, t);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // 时间重置，准备返回原始旋转角度
        elapsedTime = 0f;
        
        while (elapsedTime < duration)
        {
            float t = elapsedTime / duration;
            transform.rotation = Quaternion.Slerp(targetRotation, initialRotation, t);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }
}
