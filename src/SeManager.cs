/*
 * Plays sound action lists by name: Start indexes each AutoRunActionList in sounds by its key, and
 * Play runs the one stored under the given key.
 */
using AC;
using System.Collections.Generic;
using UnityEngine;

public class SeManager : MonoBehaviour
{
    static SeManager inst;
    public static SeManager GetInst()
    {
        return inst;
    }
    public AutoRunActionList[] sounds;
    Dictionary<string, AutoRunActionList> map = new Dictionary<string, AutoRunActionList>();
    // Start is called before the first frame update
    void Start()
    {
        if (sounds != null)
        {
            foreach (AutoRunActionList autoRunActionList in sounds)
            {
                // Dictionary.Add throws on a repeated key, so every key in sounds must be
                // distinct.
                map.Add(autoRunActionList.key, autoRunActionList);
            }
        }

        inst = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Play(string key)
    {
        map[key].Play();
    }
}
