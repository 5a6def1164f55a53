using UnityEngine;

/// <summary>
/// Sets every listed object to the visible flag every frame, so turning objects on or off elsewhere
/// is undone.
/// </summary>
public class ClothDisplayElement : MonoBehaviour
{
    public GameObject[] objs;

    public bool visible;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].SetActive(this.visible);
        }
    }
}
