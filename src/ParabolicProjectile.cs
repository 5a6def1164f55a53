/*
 * Moves the object along a parabola computed from elapsed time, not by physics, starting from the
 * world position captured in Start. Replay rewinds it to that start and makes it visible. Once
 * duration has passed, the object is hidden.
 */
using UnityEngine;

public class ParabolicProjectile : MonoBehaviour
{
    public float initialSpeed = 1f; // 初速度
    public float angle = 45f; // 发射角度
    public float gravity = 0.1f; // 重力加速度
    public float duration = 3f; // 持续时间
    public Vector3 launchDirection=Vector3.forward;

    private Vector3 initialWorldPosition;
    private float timeElapsed;
    private Renderer renderer;

    private Vector3 initialVelocityVector;


    void Start()
    {
        //相对于全局坐标系的
        initialWorldPosition = transform.position;
        // Replay runs before the renderer is looked up, so its renderer step is skipped on this
        // first call.
        Replay(); // 将物体重置到初始位置
        renderer = GetComponent<Renderer>(); // 获取物体的渲染组件
        initialVelocityVector = CalculateInitialVelocity(); // 计算初速度向量

    }

    Vector3 CalculateInitialVelocity()
    {
        Vector3 unitDirection = launchDirection.normalized;

        // With speed 1 and angle 45, the vertical part is about 0.707 and the horizontal part
        // 0.707 along launchDirection. The y of launchDirection is dropped after scaling, so
        // (0,1,1) gives a horizontal z of only 0.5.
        float verticalComponent = initialSpeed * Mathf.Sin(angle * Mathf.Deg2Rad);

        Vector3 horizontalComponent = unitDirection * initialSpeed * Mathf.Cos(angle * Mathf.Deg2Rad);

        return new Vector3(horizontalComponent.x, verticalComponent, horizontalComponent.z);
    }

    public void Replay()
    {
        timeElapsed = 0f;
        transform.position = initialWorldPosition; // 将物体重置到初始位置
        
        if (renderer != null)
        {
            renderer.enabled = true;
        }
        gameObject.SetActive(true);
        initialVelocityVector = CalculateInitialVelocity(); // 计算初速度向量
    }

    void Update()
    {
        

        if (!gameObject.activeSelf)
        {
            return;
        }
        if (timeElapsed < duration)
        {
            float t = timeElapsed;

            // Height follows v0·t − ½·g·t². With speed 1, angle 45, gravity 0.1 and t = 2, y =
            // 1.414 − 0.2 = 1.214. Time is added after placing the object, so each frame uses the
            // time at the start of the frame.
            Vector3 position = initialVelocityVector * t + 0.5f * Vector3.down * gravity * t * t;

            transform.position = initialWorldPosition + position; // 更新物体的世界坐标

            timeElapsed += Time.deltaTime;
        }
        else
        {
            // With a renderer, only the renderer is disabled and the object stays active; Replay
            // turns the renderer back on.
            if (renderer != null)
            {
                renderer.enabled = false;
            }else{
                gameObject.SetActive (false);
            }
        }
    }
}
