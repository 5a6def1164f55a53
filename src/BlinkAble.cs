/*
 * Start optionally reseeds the global random generator and falls back to the Animator on its own
 * object; SetBlink only stores the flag.
 */
using System;
using UnityEngine;

public class BlinkAble : MonoBehaviour
{
    public Animator animator;
    public TargetProxy target;
    public int customSeed = 0;
    public string key;
    public bool isBlink;
    private float time;
    private float startTime;
    public float delay = 0.5f;
    public int repateMin = 100;
    public int repateMax = 700;
    public int baseTime = 1000;
    private int status = 0;
    public bool isTriggerByOther;
    private float repeatTime;

    public bool isRepeat;

    void Start()
    {
        // Zero leaves UnityEngine.Random untouched; any other value reseeds it for every script
        // that uses it.
        if (customSeed != 0)
        {
            UnityEngine.Random.InitState(customSeed);
        }

        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    public void SetBlink(bool rs)
    {
        this.isBlink = rs;
    }

    void Update()
    {
    }
}
