using UnityEngine;

/// <summary>
/// Plays the same state on every listed Animator at once; an empty array does nothing.
/// </summary>
public class SameAnimations : MonoBehaviour
{

    public Animator[] animators;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Play(string name)
    {
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].Play(name);
        }
    }
}
