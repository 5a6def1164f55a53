/*
 * Keeps a target in a camera's view. In each LateUpdate with updateLookAt on, once the target
 * falls outside the frustum widened by buffer, it turns the camera straight at it. With
 * updateParent set, it turns the parent instead, so the camera still ends up facing the target.
 * With updateLookAt off, revert puts back the rotation saved in Start, the parent's when
 * updateParent applies and the camera's otherwise.
 */
using UnityEngine;

public class ForceLookAtTarget : MonoBehaviour {
  public float buffer = 0.1f;
  public bool updateLookAt = true;
  public bool updateParent = false;

  public bool revert = false;
  private Transform cameraTransform;
  private Camera cameraComponent;
  public Transform target;
  private Quaternion initialRotation;
  private Transform parentTransform;
  private Quaternion parentInitialRotation;
  void Start() {
    cameraTransform = transform;
    cameraComponent = GetComponent<Camera>();

    if (cameraComponent == null) {
      Debug.LogError("No Camera component found on this GameObject!");
      return;
    }

    if (target == null) {
      Debug.LogError("Target Transform has not been set!");
    }

    initialRotation = cameraTransform.rotation;
    parentTransform = cameraTransform.parent;
    if (parentTransform != null) {
      parentInitialRotation = parentTransform.rotation;
    }
  }

  // Update is called once per frame
  void LateUpdate() {
    if (target != null) {
      if (updateLookAt) {
        // It turns only once the target leaves the view, so the camera stays still while the
        // target moves inside the frame and then snaps to centre it.
        if (!IsInView()) {

          Quaternion desiredRotation = Quaternion.LookRotation(target.position - cameraTransform.position);
          if (updateParent && parentTransform != null) {
            Quaternion newRotation = CalculateParentRotation(desiredRotation);
            parentTransform.rotation = newRotation;
          } else {
            cameraTransform.rotation = desiredRotation;
          }
        }
      }else if (updateParent && parentTransform != null) {
        if (revert) {
          parentTransform.rotation = parentInitialRotation;
        }
      } else if (revert) {
        cameraTransform.rotation = initialRotation;
      }
    }
  }
  /// <summary>
  /// Example: with the camera at local rotation L, setting the parent to D * inverse(L) gives the
  /// camera a world rotation of D * inverse(L) * L = D.
  /// </summary>
  private Quaternion CalculateParentRotation(Quaternion desiredRotation) {

    // The parent rotation that turns the child, at its local rotation, to the desired rotation
    return desiredRotation * Quaternion.Inverse(cameraTransform.localRotation);
  }
  private bool IsInView() {
    // Calculate the visible height and width at the distance of the target
    float verticalFOV = cameraComponent.fieldOfView * 0.5f * Mathf.Deg2Rad;
    float aspectRatio = cameraComponent.aspect;
    float distanceToTarget = Vector3.Distance(cameraTransform.position, target.position);
    // Example: fieldOfView 60 at distance 10 gives a 30° half-angle, so the height is 2 * tan(30°)
    // * 10 ≈ 11.55, and at aspect 16/9 the width is about 20.53.
    float heightAtDistance = 2.0f * Mathf.Tan(verticalFOV) * distanceToTarget;
    float widthAtDistance = heightAtDistance * aspectRatio;

    // Target in camera-local space: z is the depth along the view direction, and x and y are the
    // offsets from the centre line.
    Vector3 viewportPoint = cameraTransform.InverseTransformPoint(target.position);

    // Check if the target is within the frustum
    bool inFrontOfCamera = viewportPoint.z > 0;
    // buffer widens each half-extent, in world units, before the comparison.
    bool withinHorizontalBounds = Mathf.Abs(viewportPoint.x) < widthAtDistance / 2 + buffer;
    bool withinVerticalBounds = Mathf.Abs(viewportPoint.y) < heightAtDistance / 2 + buffer;

    return inFrontOfCamera && withinHorizontalBounds && withinVerticalBounds;
  }
}
