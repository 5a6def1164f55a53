/*
 * On Start, stores the instance and fills a static map from scene name to display name. GetName
 * looks names up there and returns an empty string for unknown ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SceneList : MonoBehaviour
{
    public SceneData[] list;
    private static SceneList inst;
    private static Dictionary<string, string> scenes = new Dictionary<string, string>();
    public static SceneList GetInst()
    {
        return inst;
    }

    // Use this for initialization
    void Start()
    {
        inst = this;
        for (int ii = 0; ii < list.Length; ++ii)
        {
            // The map is static, so it lasts across instances and scenes. The first display name
            // registered for a scene name wins, and later duplicates are ignored.
            if (!scenes.ContainsKey(list[ii].sceneName))
            {
                scenes.Add(list[ii].sceneName, list[ii].displayName);
            }
        }
    }

    public string GetName(string name)
    {
        if (!scenes.ContainsKey(name))
        {
            return "";
        }
        return scenes[name];
    }

}
