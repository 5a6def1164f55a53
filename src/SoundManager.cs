/*
 * Plays sounds looked up by key through one AudioSource. Start registers the instance, finds or
 * adds the AudioSource and stores the SoundCfg entries. GetSound resolves a key to a clip,
 * PlayOneShot plays it once at a scaled volume and PlayBgm loops it. Update keeps the source
 * volume at the music volume, never below 0.01.
 */
using UnityEngine;
using AC;
using System.Collections.Generic;

[System.Serializable]
public class SoundCfg
{
    public string key;
    public AudioClip sound;
}
public class SoundManager : MonoBehaviour
{
    private static SoundManager inst;
    public AudioSource audioSource;
    public SoundCfg[] sounds;
    List<SoundCfg> cfgsList;
    Dictionary<string, SoundCfg> cfgsMap;
    public static SoundManager GetInst()
    {
        return inst;
    }

    // Use this for initialization
    void Start()
    {
        inst = this;
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
        }

        if (sounds.Length <= 0)
        {
            return;
        }
        // Under 1000 entries keys are found by linear search in a list, where the first match
        // wins; from 1000 up a dictionary is used, where a repeated key keeps the later clip.
        if (sounds.Length < 1000)
        {
            cfgsList = new List<SoundCfg>();

            for (int i = 0; i < sounds.Length; i++)
            {
                cfgsList.Add(sounds[i]);
            }
        }
        else
        {
            cfgsMap = new Dictionary<string, SoundCfg>();

            for (int i = 0; i < sounds.Length; i++)
            {
                cfgsMap[sounds[i].key] = sounds[i];
            }

        }
    }




    // Update is called once per frame
    void Update()
    {
        if (audioSource != null)
        {
            audioSource.volume = Options.optionsData.musicVolume;
            if (audioSource.volume <= 0)
            {
                audioSource.volume = 0.01f;
            }
        }
    }

    public AudioClip GetSound(string name)
    {
        if (cfgsList != null && cfgsList.Count > 0)
        {
            for (int i = 0; i < cfgsList.Count; i++)
            {
                if (cfgsList[i].key == name)
                {
                    return cfgsList[i].sound;
                }
            }
        }
        if(cfgsMap != null && cfgsMap.ContainsKey(name))
        {
            return cfgsMap[name].sound;
        }

        // Unknown keys give null, and both play methods then do nothing.
        return null;
    }
    public float ConvertToGreaterThanOne(float number)
    {
        if (number <= 0)
        {
            return 100;
        }

        // Count how many times the number must be multiplied by ten to reach 1
        int decimalPoints = 0;
        // Example: 0.05 becomes 0.5 then 5, so decimalPoints is 2 and the result is 10; 0.5 needs
        // one step and returns 1, as does any number of 1 or more.
        while (number < 1)
        {
            number *= 10;
            decimalPoints++;
        }
        if(decimalPoints - 1 <= 0)
        {
            return 1;
        }
        return Mathf.Pow(10, decimalPoints-1);
    }
    public void PlayOneShot(string name)
    {
        AudioClip clip = GetSound(name);
        if (clip != null)
        {
            UnityEngine.Debug.Log("this is global vol "+Options.optionsData.musicVolume);
            // With music volume 0.05 and sfxVolume 0.8, the one-shot scale is 0.8 × 10 = 8.
            float v = Options.optionsData.sfxVolume * ConvertToGreaterThanOne(audioSource.volume);
            audioSource.PlayOneShot(clip, v);
        }
    }
    public void PlayBgm(string name)
    {
        AudioClip clip = GetSound(name);
        if (clip != null)
        {
            audioSource.loop = true;
            audioSource.clip = clip;
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
    }

    public void StopBgm()
    {
        if(audioSource != null)
        {
            audioSource.Stop();
        }
    }
}
