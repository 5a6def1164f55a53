/*
 * Manages named StateData entries for one Animator. Start indexes them by name and can play each
 * one at once. Update calls Play every frame on each running repeatable entry, so StateData's
 * interval check decides how often that state actually replays. StartState and StopState look
 * entries up by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateGroup : MonoBehaviour
{
    public StateData[] states;
    public GameObject target;

    public bool startToPlay;

    private Dictionary<string, StateData> stateMap = new();

    void Start()
    {
        if (states == null || states.Length == 0)
        {
            return;
        }
        for (int i = 0; i < states.Length; i++)
        {
            Debug.Log("init states start " + states[i].name);
            // Dictionary.Add throws on a repeated name, which ends Start before later entries are
            // indexed or played.
            stateMap.Add(states[i].name, states[i]);

            if (startToPlay)
            {
                Animator anim = GetAnim();
                if (anim == null)
                {
                    continue;
                }
                states[i].Play(anim);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (states == null || states.Length == 0)
        {
            return;
        }

        for (int i = 0; i < states.Length; i++)
        {
            StateData data = states[i];
            if (!data.isOnce && !data.isStop)
            {
                Animator anim = GetAnim();
                if (anim == null)
                {
                    continue;
                }
                data.Play(anim);
            }
        }
    }

    /// <summary>
    /// Prefers an Animator on target itself, then the Animator on the object its TargetProxy points
    /// to. Returns null when target is unset or has neither component.
    /// </summary>
    private Animator GetAnim()
    {
        if (target != null)
        {
            if (target.GetComponent<Animator>() != null)
            {
                return target.GetComponent<Animator>();
            }

            Debug.Log("error in start1 state null ");

            if (target.GetComponent<TargetProxy>() != null)
            {
                return target.GetComponent<TargetProxy>().GetTarget().GetComponent<Animator>();
            }

            Debug.Log("error in start2 state null ");
        }

        Debug.Log("error in start3 state null ");
        return null;
    }

    public void StartState(string name)
    {
        Animator anim = GetAnim();
        if (anim == null)
        {
            Debug.Log("error in start state null " + name);
            return;
        }

        // An unknown name throws KeyNotFoundException.
        stateMap[name].Play(anim);
    }

    public void StopState(string name)
    {
        Animator anim = GetAnim();
        if (anim == null)
        {
            return;
        }

        stateMap[name].StopAnim(anim);
    }
}
