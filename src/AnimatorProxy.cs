/*
 * Alternates the target's Animator between a default state and changeState on a pair of coroutines
 * that restart each other. ChangeNext plays the default and waits a random interval, and
 * ChangeNormal plays changeState for animeTime seconds. Each hands off to the other while played
 * is true; once played is false, it clears changing and returns to the default. Update restarts
 * the loop when played turns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatorProxy : MonoBehaviour
{
    public string defAnimationName = "";
    public string changeState = "";
    public float animeTime = 0.2f;
    /// <summary>
    /// Interval bounds are in milliseconds and are divided by base_time to get seconds.
    /// </summary>
    public int minInterval = 10000;
    public int maxInterval = 10000;
    private int base_time = 1000;
    public TargetProxy target;
    public bool played = false;
    public bool change = false;

    public bool changing = false;
    public float time = 0;
    public float nextTime = 0;
    private bool isStart;
    public int customSeed;
    public int status = 0;

    private bool isPlayed;

    public void SetMin(int min)
    {
        this.minInterval = min;
    }

    public void SetMax(int max)
    {
        this.maxInterval = max;
    }

    public void SetAnimeTime(float time)
    {
        this.animeTime = time;
    }

    void Start()
    {
        status = 0;
        if (customSeed != 0)
        {
            UnityEngine.Random.InitState(customSeed);
        }

        // Marking changing here stops Update from starting a second loop alongside the one started
        // below, also when played is only set later.
        this.changing = true;

        StartCoroutine(ChangeNext());
    }

    void Update()
    {
        time += Time.deltaTime;
        if (played && !changing)
        {
            changing = true;
            StartCoroutine(ChangeNext());
        }

        if (!played)
        {
            Play(defAnimationName);
        }
    }

    public void Play(string key)
    {
        try
        {
            // Any exception on the way to the Animator, such as a missing target or component, is
            // swallowed, and the call does nothing.
            target.GetTarget().GetComponent<Animator>().Play(key);
        }
        catch (Exception)
        {
        }
    }

    public void Stop()
    {
    }


    IEnumerator ChangeNext()
    {
        this.Stop();
        Play(defAnimationName);
        // Random.Range on ints excludes the max unless both bounds are equal. With min 2000 and
        // max 5000, t falls between 2 and 4.999 seconds, and the defaults of 10000 each give
        // exactly 10.
        float t = 1f * UnityEngine.Random.Range(minInterval, maxInterval) / base_time;
        nextTime = time + t;

        yield return new WaitForSeconds(t);
        status = 1;
        if (played)
        {
            StartCoroutine(ChangeNormal());
        }
        else
        {
            changing = false;
            Play(defAnimationName);
        }
    }

    IEnumerator ChangeNormal()
    {
        this.Stop();
        Play(changeState);
        nextTime = time + animeTime;

        yield return new WaitForSeconds(animeTime);
        status = 0;
        if (played)
        {
            StartCoroutine(ChangeNext());
        }
        else
        {
            changing = false;
            Play(defAnimationName);
        }
    }
}
