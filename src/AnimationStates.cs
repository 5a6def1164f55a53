using UnityEngine;

/// <summary>
/// A parameter change stored as text and parsed by AnimationGroup.SetStates according to stateType.
/// </summary>
public class AnimationStates : MonoBehaviour
{
    public enum StateType
    {
        INT,
        STRING,
        FLOAT,
        BOOL
    }

    public StateType stateType;
    public string key;
    public string value;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
