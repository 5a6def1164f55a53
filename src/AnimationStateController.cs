using UnityEngine;

/// <summary>
/// Waits a random time, sets the "change" bool so the controller blends to the active state, then
/// clears it once that state finishes.
/// </summary>
public class AnimationStateController : MonoBehaviour
{
    // The Animator component to control
    public Animator animator;
    
    // State names and times
    public string defState = "def"; // Default animation
    public string activeState = "active"; // Animation to blend to
    public float minTime = 1f; // Minimum random time interval
    public float maxTime = 5f; // Maximum random time interval
    
    // Variable to hold the next change time
    private float nextChangeTime = 0f;

    void Start()
    {
        // Ensure the animator is assigned
        if (animator == null)
        {
            Debug.LogError("Animator component not assigned!");
            return;
        }
        
        // Ensure the specified states exist
        if (!animator.HasState(0, Animator.StringToHash(defState)) ||
            !animator.HasState(0, Animator.StringToHash(activeState)))
        {
            Debug.LogError("One or both states are not found in the Animator Controller!");
            return;
        }

        // Initialize the change parameter to false
        animator.SetBool("change", false);
        // Set the initial next change time
        SetNextChangeTime();
    }

    void Update()
    {
        // Check if it's time to change the animation state
        if (nextChangeTime <= 0)
        {
            animator.SetBool("change", false);
            SetNextChangeTime();
            return;
        }
        if (nextChangeTime > 0 && Time.time >= nextChangeTime && !animator.GetBool("change"))
        {
            Debug.Log("changed peroid");
            // Change the parameter to trigger the transition
            animator.SetBool("change", true);
        }
        
        // Detect when the active animation is complete
        if (animator.GetBool("change"))
        {
            // Reads the layer's current state, so this only fires once the transition has reached
            // the active state and it has played through at least once.
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            if (info.IsName(activeState) && info.normalizedTime >= 1f)
            {
                Debug.Log("changed finish");
                // Reset the timer for the next randomization interval
                 nextChangeTime = 0;
            }
        }
    }
    
    void SetNextChangeTime()
    {
        // With the defaults of 1 and 5 the wait is between 1 and 5 seconds; if minTime equals
        // maxTime the wait is fixed.
        float t =  UnityEngine.Random.Range(minTime, maxTime);
        // Set the next change time to a random interval within the specified range
        nextChangeTime = Time.time + t;
        Debug.Log("start to nextTime " + t);
    }
}
