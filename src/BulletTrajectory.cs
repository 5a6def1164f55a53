/*
 * Flies the object along a gravity-bent arc each time it becomes active. Update detects the change
 * from inactive to active through oldStatus, resets the object to its start point and starts
 * MoveBullet. Update also advances timeElapsed, which the coroutine's loop reads to end the flight
 * after duration seconds. The object then hides itself and resets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletTrajectory : MonoBehaviour
{
    private Vector3 initialDirection;
    public float initialSpeed = 10f;
    public float gravity = 0.1f;

    private Vector3 initialPosition;
    public float duration = 3f;

    private bool oldStatus;
    private float timeElapsed = 0f;

    private void Start()
    {
        // The heading is captured once, so rotating the object later does not change its flight
        // direction.
        initialDirection = transform.forward.normalized; // 前方的单位向量
        initialPosition = transform.position;
        oldStatus = !this.gameObject.active;
    }

    private void Update()
    {
        if (this.gameObject.active)
        {
            if (!oldStatus)
            {
                oldStatus = true;
                transform.position = initialPosition;
                StartCoroutine(MoveBullet()); // 开始移动
                return;
            }

            timeElapsed += Time.deltaTime;
            if (timeElapsed >= duration)
            {
                oldStatus = false;
                transform.position = initialPosition;
            }
        }
    }


    private IEnumerator MoveBullet()
    {
        Vector3 velocity = initialDirection * initialSpeed;

        // Example: with speed 10 and gravity 0.1, the bullet has gained only 0.3 of downward speed
        // after 3 seconds, a slight droop over a flight of about 30 units.
        while (timeElapsed < duration)
        {
            // 更新速度
            velocity += Vector3.down * gravity * Time.deltaTime;

            // 移动子弹
            transform.position += velocity * Time.deltaTime;

            yield return null;
        }

        // 隐藏子弹
        gameObject.SetActive(false);

        oldStatus = false;
        timeElapsed = 0;
        transform.position = initialPosition;
    }

    public void ResetAndReplay()
    {
        transform.position = transform.parent ? transform.parent.position : transform.position;
        gameObject.SetActive(true);
        // Marks the flight as started, so Update does not launch a second one.
        oldStatus = true;
        StartCoroutine(MoveBullet());
    }
}
