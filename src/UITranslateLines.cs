using UnityEngine;

/// <summary>
/// An entry whose source and translated text come from two TextMesh components.
/// </summary>
public class UITranslateLines : MonoBehaviour
{
    public TextMesh key;
    public TextMesh value;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
