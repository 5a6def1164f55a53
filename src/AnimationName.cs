using UnityEngine;

/// <summary>
/// Pairs a key with the state name PlayAnimation uses.
/// </summary>
public class AnimationName : MonoBehaviour
{
    public string key;
    public string name;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
