using UnityEngine;

/// <summary>
/// Pairs a scene name with the display name SceneList looks up.
/// </summary>
public class SceneData : MonoBehaviour
{
    public string sceneName;
    public string displayName;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
