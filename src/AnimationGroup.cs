/*
 * Drives a set of Animators as one: each public method loops over animators and forwards the same
 * Play or parameter call to every entry, so all of them must share the state and parameter names
 * used. Start indexes the names and states arrays into dictionaries keyed by their name fields,
 * then plays defaultAnimation on every animator. SetStates turns an AnimationStates entry into a
 * typed parameter write by parsing its string value. On bad input the parse helpers log an error
 * and fall back to false or 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationGroup : MonoBehaviour
{
    public Animator[] animators;
    public string defaultAnimation;
    public AnimationName[] names;
    public AnimationStates[] states;
    /// <summary>
    /// Filled only in Start, and only when the matching array is non-null; otherwise it stays null.
    /// </summary>
    private Dictionary<string, AnimationName> _names;
    private Dictionary<string, AnimationStates> _states;

    void Start()
    {
        if (names != null)
        {
            _names = new Dictionary<string, AnimationName>();
            foreach (AnimationName name in names)
            {
                // Dictionary.Add throws on a repeated key, so two entries sharing a name end Start
                // at this point, and the default animation is not played.
                _names.Add(name.name, name);
            }
        }

        if (states != null)
        {
            _states = new Dictionary<string, AnimationStates>();
            foreach (AnimationStates state in states)
            {
                _states.Add(state.name, state);
            }
        }

        // A null or empty name plays nothing on start.
        if (!string.IsNullOrEmpty(defaultAnimation))
        {
            DefaultAnimation();
        }
    }

    void Update()
    {
    }


    public void PlayAnimation(string name)
    {
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].Play(name);
        }
    }

    public void SetBoolean(string key, bool val)
    {
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].SetBool(key, val);
        }
    }

    public void SetFloat(string key, float val)
    {
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].SetFloat(key, val);
        }
    }

    public void SetInt(string key, int val)
    {
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].SetInteger(key, val);
        }
    }

    public void DefaultAnimation()
    {
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].Play(this.defaultAnimation);
        }
    }

    public void PlayAnimation(AnimationName name)
    {
        this.PlayAnimation(name.name);
    }

    /// <summary>
    /// The type checks are separate ifs, but an entry has one type, so at most one write happens;
    /// STRING matches none of them and writes nothing. Example: INT with value "2.5" fails int
    /// parsing, logs an error, and sets the parameter to 0.
    /// </summary>
    public void SetStates(AnimationStates states)
    {
        if (states.stateType == AnimationStates.StateType.INT)
        {
            SetInt(states.key, StringToInt(states.value));
        }

        if (states.stateType == AnimationStates.StateType.FLOAT)
        {
            SetFloat(states.key, StringToFloat(states.value));
        }

        if (states.stateType == AnimationStates.StateType.BOOL)
        {
            SetBoolean(states.key, StringToBool(states.value));
        }
    }

    private bool StringToBool(string str)
    {
        if (bool.TryParse(str, out bool result))
        {
            return result;
        }
        else
        {
            Debug.LogError("Invalid bool string: " + str);
            return false; // 或者你可以选择返回一个默认值
        }
    }

    private int StringToInt(string str)
    {
        if (int.TryParse(str, out int result))
        {
            return result;
        }
        else
        {
            Debug.LogError("Invalid int string: " + str);
            return 0; // 或者你可以选择返回一个默认值
        }
    }

    private float StringToFloat(string str)
    {
        if (float.TryParse(str, out float result))
        {
            return result;
        }
        else
        {
            Debug.LogError("Invalid float string: " + str);
            return 0; // 或者你可以选择返回一个默认值
        }
    }
}
