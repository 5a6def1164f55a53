using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Forces every listed object to the visible flag each frame, overriding any other script that
/// toggles them.
/// </summary>
public class VisibleGroup : MonoBehaviour
{
    public GameObject[] objs;
    public bool visible;
    public List<GameObject> datas = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        // Copied once at Start, so changes to objs afterwards are ignored.
        datas = new List<GameObject>();
        datas.AddRange(objs);
    }

    public void SetVisible(bool b)
    {
        visible = b;
    }
    // Update is called once per frame
    void Update()
    {
        if (datas.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i] != null)
            {
                datas[i].SetActive(visible);
            }
        }
    }
}
