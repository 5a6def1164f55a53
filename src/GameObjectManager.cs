/*
 * Spawns or hides a copy of a prefab under this object whenever isActiveStatus changes. Update
 * compares the flag with the last value it acted on, so ManageGameObject runs once per change.
 * Start calls Update, so a true initial flag spawns a copy at once. A false one matches the
 * default oldStatus and does nothing.
 */
using UnityEngine;

public class GameObjectManager : MonoBehaviour
{
    public GameObject gameObjectToManage;
    public bool isActiveStatus;
    private bool oldStatus;

    void Start()
    {
        Update();
    }

    void Update()
    {
        if (isActiveStatus != oldStatus)
        {
            oldStatus = isActiveStatus;
            ManageGameObject();
        }
    }

    void ManageGameObject()
    {
        if (gameObjectToManage == null)
        {
            Debug.LogWarning("No GameObject assigned to manage.");
            return;
        }

        if (isActiveStatus)
        {
            // Each switch to true makes a fresh copy and destroys older children with the same
            // name, so only the new one remains.
            GameObject instance = Instantiate(gameObjectToManage, transform);
            instance.name = gameObjectToManage.name + "_Copy";

            // 销毁同名的旧副本
            foreach (Transform child in transform)
            {
                if (child.gameObject != instance && child.gameObject.name == instance.name)
                {
                    Destroy(child.gameObject);
                }
            }

            instance.SetActive(true);
        }
        else
        {
            string copyName = gameObjectToManage.name + "_Copy"; // Append "_Copy" to the name

            // Switching off only deactivates the copies; the next switch on replaces them with a
            // fresh copy.
            foreach (Transform child in transform)
            {
                if (child.gameObject.name == copyName /* 明确检查当前检查的物体是否是我们想要禁用的那个副本*/)
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
    }
}
