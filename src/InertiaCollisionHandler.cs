/*
 * Reacts briefly when this rigidbody collides with another object that has the same component,
 * then snaps it back to a stored local pose. FixedUpdate records the pose before each physics
 * step, and OnCollisionEnter uses that pose to get the movement direction. If the other handler's
 * enableMap allows this object's name and this body is heavier, OnCollisionEnter pushes and turns
 * the other body, then starts collisionTimer. Update counts the timers down and calls
 * ResetToInitialState, which clears the last handler and the timer and restores
 * initialLocalPosition and initialLocalRotation. While force or isTrigger is set, the object is
 * held at that pose every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class InertiaCollisionHandler : MonoBehaviour
{
    public Rigidbody rb; // 自身刚体
    public List<Collider> capsuleColliders; // 胶囊碰撞体列表

    /// <summary>
    /// This field hides the inherited Component.name. This string, not the GameObject's name, is
    /// what other handlers compare against their enableMap.
    /// </summary>
    public string name="";
    /// <summary>
    /// Names of the handlers allowed to push this object. When it is empty or null, colliding
    /// handlers never push it but still start their own timer.
    /// </summary>
    public List<string> enableMap;
    //该速度惯性间隔
    public float duration=3.0f;
    //旋转范围
    public float maxRotation=10.0f;
    //允许旋转的对象的最小距离
    public float maxPositionDistance;
    //在行为完成后，是否使用引擎自带的刚体运动,慎用，会有跳动情况
    public bool useEngine = true;

    [SerializeField]
    private Vector3 initialLocalPosition;
    [SerializeField]
    private Quaternion initialLocalRotation;
    private Vector3 lastPosition; // 上一帧的位置
    private Quaternion lastRotation; // 上一帧的旋转
    private InertiaCollisionHandler lastColliderHandler;
    /// <summary>
    /// Seconds left in the window after a collision. OnCollisionEnter sets it to duration, and the
    /// pose is reset when it runs out.
    /// </summary>
    private float collisionTimer = 0f;
    private bool force = false;
    /// <summary>
    /// current adds up deltaTime only on frames that are not pinned by force or isTrigger. next is
    /// when the next scheduled reset is due.
    /// </summary>
    private float current = 0.0f;
    private float next = 0.0f;

    //是不是触发器
    public bool isTrigger = false;

    void Start()
    {
        // 如果没有指定刚体，则获取自身的刚体组件
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        // When no colliders are assigned, the list takes the colliders on this object plus the
        // CapsuleColliders on its direct children.
        if (capsuleColliders == null || capsuleColliders.Count == 0)
        {
            capsuleColliders = new List<Collider>(GetComponents<Collider>()); // 获取自身的胶囊碰撞体组件
            List<CapsuleCollider> childColliders = GetCapsuleCollidersInChildren();

            if(childColliders.Count > 0)
            {
                if(capsuleColliders == null)
                {
                    capsuleColliders = new List<Collider>();
                }
                for(int ii = 0; ii < childColliders.Count; ++ii)
                {
                    if (force)
                    {
                        childColliders[ii].gameObject.SetActive(false);
                    }
                    capsuleColliders.Add (childColliders [ii]);
                }
            }
        }

        // This local pose is what every reset restores until UpdateInitialLocalPosition or
        // UpdateInitialLocalRotation changes it. It is local, so it follows the parent.
        initialLocalPosition = transform.localPosition;
        initialLocalRotation = transform.localRotation;
        lastPosition = transform.position;
        lastRotation = transform.rotation;
    }
    public List<CapsuleCollider> GetCapsuleCollidersInChildren()
    {
        List<CapsuleCollider> childrenWithCapsule = new List<CapsuleCollider>();

        // Iterating a Transform visits only direct children, so deeper descendants are not
        // collected.
        foreach (Transform child in transform)
        {
            CapsuleCollider childCollider = child.GetComponent<CapsuleCollider>();
            if (childCollider != null)
            {
                Debug.Log ("ddd ");
                childrenWithCapsule.Add (childCollider);
            }
        }
        return childrenWithCapsule;
    }

    // Taken before each physics step, so a collision in that step measures the step's movement.
    void FixedUpdate()
    {
        lastPosition = transform.position;
        lastRotation = transform.rotation;
    }

    void Update()
    {
        
        // Pinned objects skip the timer bookkeeping, so current and next stop advancing.
        if (force || isTrigger)
        {
            ResetToInitialState();
            return;
        }


        current += Time.deltaTime;
        // With duration 3: outside a collision window a reset happens once current - next reaches
        // 15, and next moves to current + 15. Starting from 0, that gives resets at 15, 45, 75 and
        // so on. A collision arriving when current >= next resets at once and sets next to current
        // + 9. Because the reset zeroes collisionTimer, the window then closes in that same frame.
        if (collisionTimer > 0f)
        {
            if(current >= next)
            {
                next = current + 3f * duration;
                ResetToInitialState();
            }
            collisionTimer -= Time.deltaTime;
            if (collisionTimer <= 0f)
            {
                ResetToInitialState();
            }
        }else if(current - next >= 5f * duration)
        {
            next = current + 5f * duration;
            ResetToInitialState();
        }
    }


    bool CheckCollision(Collider collisionA, Collider collisionB)
    {
        // 在这里进行两个Collider之间的碰撞检测的处理
        Debug.Log("CollisionA collided with CollisionB!");
        return true;
    }


    public void OnCollisionEnter(Collision collision)
    {
        if (force)
        {
            return;
        }

        Collider otherCollider = collision.collider;
        // Collisions with itself or with objects that have no handler neither push anything nor
        // start the timer.
        if (otherCollider == null || otherCollider.gameObject == gameObject) return;

        InertiaCollisionHandler otherHandler = otherCollider.gameObject.GetComponent<InertiaCollisionHandler>();
        if (otherHandler == null) return;

        // 检查是否与其他碰撞体发生了不同的碰撞
        //如果和之前的物体碰撞不是同一个物体，强制重置。
        if (lastColliderHandler != null && lastColliderHandler != otherHandler)
        {
            // lastColliderHandler is cleared by every reset, so after a window expires the next
            // collision is not counted as a different one.
            ResetToInitialState(); // 重置物体位置和旋转角度
        }
        lastColliderHandler = otherHandler; // 更新上一次碰撞体的引用

        // This is the object's movement since the last FixedUpdate, normalized. If it did not move
        // in that step, the direction is zero and so is the impulse.
        Vector3 collisionDirection = (transform.position - lastPosition).normalized; // 计算碰撞方向
        // For example, this mass 4 against another of mass 2 gives a ratio of 2, so the other body
        // is pushed. Equal masses give 1, which does not push.
        float mass_ratio = rb.mass / otherHandler.rb.mass;
        if (otherHandler.enableMap != null && otherHandler.enableMap.Count > 0)
        {
            bool found = false;
            for(int ii = 0; ii != otherHandler.enableMap.Count; ++ii)
            {
                if(name == otherHandler.enableMap[ii])
                {
                    found = true;
                    Debug.Log ("my name="+name+" , in other name="+otherHandler.name+","+mass_ratio.ToString());
                    if(mass_ratio > 1)
                    {
                        Debug.Log ("["+name+"]("+rb.mass.ToString()+") collision by other ["+otherHandler.name+"]("+otherHandler.rb.mass.ToString()+"),ra="+mass_ratio.ToString()+",d="+collisionDirection.ToString());
                        ApplyImpulse(otherHandler.rb, collisionDirection, mass_ratio);
                    }
                    else if(mass_ratio <= 1)
                    {
                        break;
                    }
                    break;
                }
            }
            if(found == false)
            {
                return;
            }
        }

        // Reached when the other handler's enableMap is null or empty, or contains this name,
        // whether or not a push happened.
        collisionTimer = duration; // 启动碰撞冷却计时器
    }
    void ApplyImpulse(Rigidbody targetRb, Vector3 direction, float ratio)
    {
        // The impulse is direction times this body's current speed times ratio. For example, a
        // speed of 5 with ratio 2 along +x gives (10, 0, 0).
        Vector3 impulse = direction * rb.velocity.magnitude * ratio;
        targetRb.AddForce(impulse, ForceMode.Impulse); // 给目标刚体施加冲量

        Vector3 d = targetRb.position - transform.position; 
        // The axis is perpendicular to both the offset to the target and the impulse, and is zero
        // when they are parallel.
        Vector3 b = Vector3.Cross(d, impulse);

        Vector3 t = b.normalized;
        // Turns the target by maxRotation degrees about that axis from where it is; a zero axis
        // turns nothing.
        Quaternion rotation = Quaternion.AngleAxis(maxRotation, t);
        // The transform is set directly rather than through angular velocity, so each push turns
        // the target instantly by maxRotation degrees.
        targetRb.transform.rotation = rotation * targetRb.transform.rotation;
    }

    void StopMovementAndRotation()
    {
        rb.velocity = Vector3.zero; // 停止平动
        rb.angularVelocity = Vector3.zero; // 停止旋转
    }
    void ResetToInitialState()
    {
        lastColliderHandler = null; // 重置上一次碰撞体的引用
        collisionTimer = 0f; // 重置碰撞冷却计时器
        if(transform.localPosition != initialLocalPosition || transform.localRotation != initialLocalRotation)
        {
            transform.localPosition = initialLocalPosition;
            transform.localRotation = initialLocalRotation;
        }
    }

    /// <summary>
    /// Changes only the pose that later resets restore; the current transform stays as it is until
    /// the next reset.
    /// </summary>
    public void UpdateInitialLocalPosition(Vector3 pos)
    {
        initialLocalPosition = pos;
    }

    public void UpdateInitialLocalRotation(Quaternion rot)
    {
        initialLocalRotation = rot;
    }
}
