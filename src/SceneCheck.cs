using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Deactivates its object unless the active scene name matches; in debug builds it first runs the
/// action list regardless.
/// </summary>
public class SceneCheck : MonoBehaviour
{
    public string sceneName;
    public AC.ActionList actionList;
    // Start is called before the first frame update
    void Start()
    {
        CheckScene();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void CheckScene()
    {
        if (actionList && PlayerVersion.isDebug)
        {
            actionList.Interact();
        }
        Scene currentScene = SceneManager.GetActiveScene();
        if (currentScene.name != sceneName)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
}
