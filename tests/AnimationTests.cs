/*
 * Checks the animation components by building objects with WorldTest's Add and AddInactive,
 * advancing time with Host.Frame or Host.Run, and reading results back from Animator state names
 * and parameters or from logged messages. In, State and Data build the probes and inputs that
 * several tests share, while Blinks and Frames each run a whole scenario and return counts or the
 * sequence of shown sprite names. Objects made with AddInactive get their fields set before
 * activation, so the component sees them when it first runs. The sprite test writes PNG files
 * under Application.dataPath/Resources, one folder per case.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnimationTests : WorldTest
{
    /// <summary>
    /// Only layer 0 is inspected, so a state playing on any other layer reads as false.
    /// </summary>
    static bool In(Animator animator, string state) => animator.GetCurrentAnimatorStateInfo(0).IsName(state);

    /// <summary>
    /// Each call adds a new AnimationStates component; value stays a string, and turning it into a
    /// float, bool or int by stateType is left to whoever receives it.
    /// </summary>
    static AnimationStates State(AnimationStates.StateType type, string key, string value)
    {
        var s = Add<AnimationStates>();
        s.stateType = type;
        s.key = key;
        s.value = value;
        return s;
    }

    [Fact]
    public void AGroupSendsPlaysAndParametersToAllItsAnimators()
    {
        var group = Add<AnimationGroup>();
        group.animators = new[] { Add<Animator>(), Add<Animator>() };
        group.defaultAnimation = "idle";
        // One frame lets the group apply defaultAnimation; the idle check is made only after it.
        Host.Frame();
        Assert.All(group.animators, a => Assert.True(In(a, "idle")));

        group.PlayAnimation("walk");
        group.SetStates(State(AnimationStates.StateType.FLOAT, "speed", "2.5"));
        group.SetStates(State(AnimationStates.StateType.BOOL, "run", "True"));
        group.SetStates(State(AnimationStates.StateType.INT, "step", "3"));
        // The STRING state is sent, but nothing is asserted about it, so only the three typed
        // parameters are checked below.
        group.SetStates(State(AnimationStates.StateType.STRING, "label", "x"));
        foreach (var a in group.animators)
        {
            Assert.True(In(a, "walk"));
            Assert.Equal(2.5f, a.GetFloat("speed"));
            Assert.True(a.GetBool("run"));
            Assert.Equal(3, a.GetInteger("step"));
        }

        // SameAnimations gets the very array the group holds, so the jump check reads the same
        // animators the group drove.
        var same = Add<SameAnimations>();
        same.animators = group.animators;
        same.Play("jump");
        Assert.All(group.animators, a => Assert.True(In(a, "jump")));
    }

    [Fact]
    public void AGroupsParseFailuresSetZeroOrFalse()
    {
        var group = Add<AnimationGroup>();
        group.animators = new[] { Add<Animator>() };
        Animator a = group.animators[0];
        // Non-default values go in first, so the zero and false read back below show that each
        // failed parse overwrote the old value instead of leaving it.
        a.SetBool("run", true);
        a.SetFloat("speed", 1f);
        a.SetInteger("step", 4);
        group.SetStates(State(AnimationStates.StateType.BOOL, "run", "yes"));
        group.SetStates(State(AnimationStates.StateType.FLOAT, "speed", "fast"));
        // "1.5" is a valid float but not an integer, so an INT state with it fails too, making the
        // three failures behind the three logged errors.
        group.SetStates(State(AnimationStates.StateType.INT, "step", "1.5"));
        Assert.False(a.GetBool("run"));
        Assert.Equal(0f, a.GetFloat("speed"));
        Assert.Equal(0, a.GetInteger("step"));
        Assert.Equal(3, logs.Count(l => l.StartsWith("Error: Invalid")));
    }

    static StateData Data(string name, bool once, float interval, string key)
    {
        // The same string becomes the object's name and the data's name field; StartState and
        // StopState are later called with these strings.
        var data = Add<StateData>(name);
        data.name = name;
        data.isOnce = once;
        data.interval = interval;
        data.key = key;
        return data;
    }

    [Fact]
    public void AStateGroupRepeatsARunningStateThroughItsTargetProxy()
    {
        var body = Add<Animator>("body");
        var proxy = Add<TargetProxy>();
        proxy.target = body.gameObject;
        var group = Add<StateGroup>();
        group.target = proxy.gameObject;
        // wave plays once; dance has a 0.5 s interval and the "dancing" bool as its key.
        group.states = new[] { Data("wave", true, 0, ""), Data("dance", false, 0.5f, "dancing") };
        Host.Frame();

        // Timeline from this call: dance at 0 s, wave started at 0.1 s is still showing at 0.3 s,
        // and by 0.6 s dance is back, having replayed at its 0.5 s interval over the one-shot
        // wave.
        group.StartState("dance");
        Assert.True(In(body, "dance"));
        Assert.True(body.GetBool("dancing"));
        Host.Run(0.1f);
        group.StartState("wave");
        Host.Run(0.2f);
        Assert.True(In(body, "wave"));
        Host.Run(0.3f);
        Assert.True(In(body, "dance"));
        Host.Run(1.4f);

        // Stopping clears the key bool and ends the replays, so the wave started next is still
        // showing a full second later.
        group.StopState("dance");
        Assert.False(body.GetBool("dancing"));
        group.StartState("wave");
        Host.Run(1f);
        Assert.True(In(body, "wave"));
    }

    [Fact]
    public void StateDataSkipsAReplayInsideItsIntervalUntilStopped()
    {
        var animator = Add<Animator>();
        var data = Data("dance", false, 0.5f, "");
        Host.Frame();
        // The first Play starts the 0.5 s interval; a second Play at 0.2 s falls inside it and
        // leaves "other" showing, while StopAnim ends the interval so the next Play takes effect
        // at once.
        data.Play(animator);
        animator.Play("other");
        Host.Run(0.2f);
        data.Play(animator);
        Assert.True(In(animator, "other"));
        data.StopAnim(animator);
        data.Play(animator);
        Assert.True(In(animator, "dance"));
    }

    [Fact]
    public void TalkingSetsTheBoolOnTheTargetElseOnItsOwnAnimator()
    {
        var other = Add<Animator>("other");
        var proxy = Add<TargetProxy>();
        proxy.target = other.gameObject;
        var talker = Add<TalkAble>();
        // The TalkAble's own Animator sits on its own object, apart from the one the proxy points
        // at.
        talker.animator = talker.gameObject.AddComponent<Animator>();
        talker.key = "talk";
        talker.target = proxy;
        talker.SetTalk(true);
        // Each check follows a frame; once target is cleared, the same true is found on the
        // TalkAble's own animator instead.
        Host.Frame();
        Assert.True(other.GetBool("talk"));
        Assert.False(talker.animator.GetBool("talk"));

        talker.target = null;
        Host.Frame();
        Assert.True(talker.animator.GetBool("talk"));
        talker.SetTalk(false);
        Host.Frame();
        Assert.False(talker.animator.GetBool("talk"));
    }

    /// <summary>Runs a proxy seeded with 7 for 10 s, played from Start or only from its second frame.</summary>
    static (Animator body, AnimatorProxy ap, int blinks, int blinkFrames) Blinks(bool playedAtStart)
    {
        // Reset comes first so both calls begin alike and can be compared with one expected count.
        Host.Reset();
        var body = Add<Animator>("body");
        // Inactive, so target, clip names, timings, seed and played are all set before it first
        // runs; min 1000 and max 2000 pair with the test's division by 1000 into waits of 1 to 2
        // s.
        var ap = AddInactive<AnimatorProxy>();
        ap.target = ap.gameObject.AddComponent<TargetProxy>();
        ap.target.target = body.gameObject;
        ap.defAnimationName = "idle";
        ap.changeState = "blink";
        ap.SetMin(1000);
        ap.SetMax(2000);
        ap.SetAnimeTime(0.2f);
        ap.customSeed = 7;
        // With playedAtStart false, played only turns true after the first frame, inside the loop
        // below.
        ap.played = playedAtStart;
        ap.gameObject.SetActive(true);

        int blinks = 0, blinkFrames = 0;
        bool wasBlink = false;
        // 500 frames are the 10 s of the summary; a blink is counted on its rising edge, and
        // blinkFrames counts every frame spent in blink.
        for (int i = 0; i < 500; i++)
        {
            Host.Frame();
            ap.played = true;
            bool blink = In(body, "blink");
            if (blink && !wasBlink) blinks++;
            if (blink) blinkFrames++;
            wasBlink = blink;
        }
        return (body, ap, blinks, blinkFrames);
    }

    [Fact]
    public void AnAnimatorProxyLoopsBetweenItsClipsAtRandomIntervals()
    {
        // The waits that seed 7 gives, each followed by a 0.2 s blink.
        UnityEngine.Random.InitState(7);
        int expected = 0;
        // Random.Range on ints excludes 2000, so each wait is 1.000 to 1.999 s; each blink starts
        // 0.2 s plus a fresh wait after the previous one, e.g. waits of 1.5 and 1.2 s put blinks
        // at 1.5 and 2.9 s, and only starts before 10 s count.
        for (float t = UnityEngine.Random.Range(1000, 2000) / 1000f; t < 10f; t += 0.2f + UnityEngine.Random.Range(1000, 2000) / 1000f)
            expected++;

        // Played only after Start, the loop that Start began is still the only one.
        Assert.Equal(expected, Blinks(false).blinks);
        var (body, ap, blinks, blinkFrames) = Blinks(true);
        Assert.Equal(expected, blinks);
        // A 0.2 s blink spans about 10 of these frames, so the total must lie between 9 and 11
        // frames per blink.
        Assert.InRange(blinkFrames, blinks * 9, blinks * 11);

        // With played off, 3 s exceeds the longest wait plus blink (2.2 s), so any blink in
        // progress has ended and no new one has begun.
        ap.played = false;
        Host.Run(3f);
        Assert.True(In(body, "idle"));
        Assert.False(ap.changing);
    }

    [Fact]
    public void TheStateControllerSetsChangeAfterItsWaitAndClearsIt()
    {
        var animator = Add<Animator>();
        // The controller needs both "def" and "active"; the second controller below, whose
        // Animator lacks them, logs the error instead.
        animator.runtimeAnimatorController = new RuntimeAnimatorController { states = new[] { "def", "active" } };
        animator.Play("def");
        var controller = AddInactive<AnimationStateController>();
        controller.animator = animator;
        // Equal min and max make every wait exactly 1 s, so the frame numbers below are fixed up
        // to rounding.
        controller.minTime = controller.maxTime = 1f;
        controller.gameObject.SetActive(true);

        // The controller's transitions: "change" leads to the active state and its clearing back.
        var changed = new List<int>();
        for (int i = 1; i <= 170; i++)
        {
            Host.Frame();
            // Replaying the state by the bool each frame imitates the controller's transitions; a
            // frame is recorded while change is still true after it.
            animator.Play(animator.GetBool("change") ? "active" : "def");
            if (animator.GetBool("change")) changed.Add(i);
        }
        // The default state has long looped past one cycle, yet the active one plays a whole second.
        Assert.InRange(changed[0], 51, 52);
        // Trace: change is first set near frame 51, stays set about 50 frames while active plays
        // its second, is cleared, and after another 1 s wait is set again near frames 152 to 156.
        Assert.InRange(changed.Count(i => i < 130), 49, 53);
        Assert.InRange(changed.First(i => i >= 130), 152, 156);

        var missing = AddInactive<AnimationStateController>();
        missing.animator = Add<Animator>();
        missing.gameObject.SetActive(true);
        Host.Frame();
        Assert.Contains("Error: One or both states are not found in the Animator Controller!", logs);
    }

    static List<string> Frames(string folder, int[] written, bool playInOrder, bool youhua, bool repeat, int ticks)
    {
        // A folder per case keeps one call's files out of another's; a 1x1 texture is enough
        // because only the sprite names are compared.
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources", folder));
        foreach (int i in written)
            File.WriteAllBytes(Path.Combine(Application.dataPath, "Resources", folder, "pose_" + i + ".png"), new Texture2D(1, 1).EncodeToPNG());
        var image = AddInactive<Image>();
        // pose_0 is never written, so a sample of pose_0 would mean the group had not switched the
        // sprite.
        image.sprite = new Sprite { name = "pose_0" };
        var animator = image.gameObject.AddComponent<SpriteAnimator>();
        image.gameObject.SetActive(true);
        var group = Add<SpriteAnimatorGroup>();
        group.animators = new[] { animator };
        group.path = folder;
        group.playInOrder = playInOrder;
        group.youhua = youhua;
        group.repreat = repeat;
        var shown = new List<string>();
        // The first sample comes 0.24 s in and later ones every 0.5 s; the expected lists show one
        // frame step per sample.
        Host.Run(0.24f);
        for (int i = 0; i < ticks; i++)
        {
            shown.Add(image.sprite.name);
            Host.Run(0.5f);
        }
        return shown;
    }

    [Fact]
    public void SpriteFramesPlayInOrderBackAndForthOrSkippingEvenFrames()
    {
        int[] all = { 1, 2, 3, 4 };
        // In order the frames loop 1 to 4 and back to 1; otherwise they bounce at 4 and return;
        // youhua shows only odd frames; with files 1, 2 and 4 and repreat false, the absent 3 is
        // skipped and the last frame stays.
        Assert.Equal(new[] { "pose_1", "pose_2", "pose_3", "pose_4", "pose_1" }, Frames("order", all, true, false, true, 5));
        Assert.Equal(new[] { "pose_1", "pose_2", "pose_3", "pose_4", "pose_3", "pose_2", "pose_1" }, Frames("pingpong", all, false, false, true, 7));
        Assert.Equal(new[] { "pose_1", "pose_3", "pose_1" }, Frames("youhua", all, true, true, true, 3));
        Assert.Equal(new[] { "pose_1", "pose_2", "pose_4", "pose_4" }, Frames("gap", new[] { 1, 2, 4 }, true, false, false, 4));
    }
}
