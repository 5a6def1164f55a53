/*
 * Turns the object toward a tagged body part it collides with, then snaps back to its starting
 * rotation. OnCollisionEnter stores a target rotation and the hit time and sets isInCollision.
 * Update then turns toward that target at rotationForce degrees per second until effectDuration
 * has passed since the last hit. After that it restores the rotation captured in Start and clears
 * the flag. A new hit during the effect replaces the target and restarts the timer.
 */
using UnityEngine;

public class CollisionEffectController : MonoBehaviour {
    public float effectDuration = 1f; // 效果持续时间
    public float rotationForce = 100f; // 转动角轮
    /// <summary>
    /// Only collisions with an object carrying one of these tags start the effect, and the first
    /// matching tag ends the search.
    /// </summary>
    public string[] bodyPartTags = { "BodyPart", "Arm" };
    public bool rev = false;
    public CapsuleCollider[] colliders;
    private Rigidbody[] rigidbodies;
    public bool isInCollision = false;
    private float lastCollisionTime = 0f;

    private Quaternion originalRotation; // 原始旋转角度

    private Vector3 lastWorldPosition;    // 上一次碰撞时的世界位置
    private Quaternion targetRotation;    // 目标朝向
    private void Start() {
      rigidbodies = GetComponentsInChildren<Rigidbody>();

        if (colliders == null || colliders.Length == 0)
            colliders = GetComponentsInChildren<CapsuleCollider>();
        originalRotation = transform.rotation; // 存储最初的旋转角度
        lastWorldPosition = transform.position;   // 初始化为当前正常姿势的世界位置
    }

    private void Update() {
      if (!isInCollision) {
        // 在非碰撞状态下，不断更新正常姿势的世界位置
        lastWorldPosition = transform.position;
      }
      // Example: with effectDuration 1 and a hit at time 5.0, every frame up to 6.0 turns toward
      // the target, and the first frame after 6.0 restores the rotation.
      if (isInCollision && (Time.time - lastCollisionTime) <= effectDuration) {
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, rotationForce * Time.deltaTime);
      } else if (isInCollision && (Time.time - lastCollisionTime) > effectDuration) {

        transform.rotation = originalRotation; // 恢复原始旋转角度
        isInCollision = false;//不启动旋转效果
      } else if (!isInCollision) {
        // Outside a collision the rotation is forced back to originalRotation every frame, so any
        // other change to this transform's rotation is overwritten.
        transform.rotation = originalRotation; // 恢复原始旋转角度
        isInCollision = false; // 重置碰撞状态

      }
    }
    private void OnCollisionEnter(Collision collision) {
      foreach (string tag in bodyPartTags) {
        if (collision.gameObject.CompareTag(tag)) {
          // Faces the other object as CollisionBehavior does; rev turns away from it.
          Vector3 direction = (collision.gameObject.transform.position - transform.position).normalized;
          targetRotation = Quaternion.LookRotation(rev ? -direction : direction);
          lastCollisionTime = Time.time;
          isInCollision = true;
          return;
        }
      }
    }

    private void OnCollisionExit(Collision collision) {
    }
}
