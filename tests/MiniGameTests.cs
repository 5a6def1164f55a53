/*
 * Plays the mini-games through frames and simulated input, then checks scores, stored payouts and
 * end callbacks. Each game is built inactive with its UI pieces and an OnEnd ActionList whose only
 * action counts endings in ended. Payouts are read back through Stored. The dance test builds a
 * DanceChannel with arrow prefabs and red and yellow zone colliders. It steps frames until an
 * arrow sits in a chosen range, presses a key and reads the tip text and the Persion's GetHaoGan
 * value.
 */
using System;
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MiniGameTests : WorldTest
{
    /// <summary>
    /// One PointerEventData with no EventSystem, reused for every click.
    /// </summary>
    static readonly PointerEventData click = new PointerEventData(null);
    int ended;

    ActionList OnEnd()
    {
        var list = Add<ActionList>();
        list.actions.Add(() => ended++);
        return list;
    }

    /// <summary>
    /// A new instance reads the value, so the stored data must outlive the instance that wrote it.
    /// </summary>
    static string Stored(string key) => new GlobalDataManager().GetData(key);

    Kz BuildMoles()
    {
        // Nine disu children, each with an Image and all starting inactive, plus the sprites named
        // up and hit.
        var kz = AddInactive<Kz>();
        kz.Dftext = Add<Text>();
        kz.progress = Add<Slider>();
        kz.actionList = OnEnd();
        kz.dishu_sprite = new[] { new Sprite { name = "up" }, new Sprite { name = "hit" } };
        kz.ima = Enumerable.Range(0, 9).Select(i =>
        {
            var mole = AddInactive<disu>("mole" + i);
            mole.gameObject.AddComponent<Image>();
            return mole;
        }).ToArray();
        return kz;
    }

    [Fact]
    public void WhackAMoleScoresHitsAndPaysOut()
    {
        // A fixed seed keeps the same moles coming up on every run.
        UnityEngine.Random.InitState(3);
        var kz = BuildMoles();
        kz.OnBegin();
        Host.Frame(2);
        Assert.Equal(0.9f, kz.progress.value, 3);
        var up = kz.ima.Where(m => m.gameObject.activeSelf).ToArray();
        Assert.InRange(up.Length, 1, 3);

        // Two clicks on the same mole leave the score at 100 and swap its sprite to hit; half a
        // second later that mole is hidden.
        up[0].OnPointerClick(click);
        up[0].OnPointerClick(click);
        Assert.Equal("100", kz.Dftext.text);
        Assert.Equal("hit", up[0].GetComponent<Image>().sprite.name);
        Host.Run(0.5f);
        Assert.False(up[0].gameObject.activeSelf);

        // Ten more seconds end the round. The object is deactivated, times is 0, earn_money is
        // 2000 plus the 100 score, ext_money holds the 100, and the end list has run once.
        Host.Run(10f);
        Assert.False(kz.gameObject.activeSelf);
        Assert.Equal(0, kz.times);
        Assert.Equal("2100", Stored("earn_money"));
        Assert.Equal("100", Stored("ext_money"));
        Assert.Equal(1, ended);

        // A second round with no hits scores from zero.
        kz.OnBegin();
        // OnBegin resets the shown score to 0 at once, and a round with no hits pays 2000 and 0.
        Assert.Equal("0", kz.Dftext.text);
        Host.Run(11f);
        Assert.Equal("2000", Stored("earn_money"));
        Assert.Equal("0", Stored("ext_money"));
        Assert.Equal(2, ended);
    }

    [Fact]
    public void AWaveWaitsUntilEveryMoleOfTheLastHasGone()
    {
        UnityEngine.Random.InitState(5);
        var kz = BuildMoles();
        kz.OnBegin();
        Host.Frame();
        // times reads 9 after the first frame and drops to 8 only between 0.4 and 0.6 seconds,
        // once every mole of the first wave has gone.
        Assert.Equal(9, kz.times);
        Host.Run(0.4f);
        Assert.Equal(9, kz.times);
        Host.Run(0.2f);
        Assert.Equal(8, kz.times);
    }

    HitCenter BuildBar()
    {
        // Built inactive so the sliders, score text, fill, handle and end list are set before it
        // starts.
        var bar = AddInactive<HitCenter>();
        bar.progress = Add<Slider>();
        bar.timer = Add<Slider>();
        bar.scoreText = Add<Text>();
        bar.fill = new GameObject("fill");
        bar.handler = new GameObject("handle");
        bar.actionList = OnEnd();
        return bar;
    }

    [Fact]
    public void TheTimingBarScoresHitsInsideTheCentre()
    {
        var bar = BuildBar();
        bar.OnBegin();
        // After 150 frames the progress lies within [min, max], and a click there scores 100. 184
        // frames later it is back at 0, and ten frames after that it reads 0.03.
        Host.Frame(150);
        Assert.InRange(bar.progress.value, bar.min, bar.max);
        bar.OnPointerClick(click);
        Assert.Equal("100", bar.scoreText.text);
        Host.Frame(184);
        Assert.Equal(0f, bar.progress.value);
        Host.Frame(10);
        Assert.Equal(0.03f, bar.progress.value, 3);

        // The round ends within eight more seconds and stores the 100 as earn_money; a click after
        // the end changes nothing.
        Host.Run(8f);
        Assert.False(bar.gameObject.activeSelf);
        Assert.Equal("100", Stored("earn_money"));
        Assert.Equal(1, ended);
        bar.OnPointerClick(click);
        Assert.Equal("100", bar.scoreText.text);
    }

    [Fact]
    public void AMissOnTheBarShortensTheRound()
    {
        var bar = BuildBar();
        bar.OnBegin();
        Host.Frame();
        // A click on the first frame falls outside the centre and scores 0; the round then ends
        // between 8.8 and 9.1 seconds later.
        bar.OnPointerClick(click);
        Assert.Equal("0", bar.scoreText.text);
        Host.Run(8.8f);
        Assert.True(bar.gameObject.activeSelf);
        Host.Run(0.3f);
        Assert.False(bar.gameObject.activeSelf);
        Assert.Equal(1, ended);
    }

    static BoxCollider2D Box(string name, float x, float width)
    {
        // A box 20 high centred on x, spanning x minus half the width to x plus half the width.
        var box = Add<BoxCollider2D>(name);
        box.transform.position = new Vector3(x, 0, 0);
        box.size = new Vector2(width, 20);
        return box;
    }

    static GameObject ArrowPrefab(int type)
    {
        // Each arrow prefab starts at x 400 with a Rigidbody2D and a display child whose activity
        // the test checks.
        var arrow = Box("arrow" + type, 400, 20).gameObject;
        arrow.AddComponent<Rigidbody2D>();
        var display = new GameObject("display");
        display.transform.SetParent(arrow.transform);
        arrow.AddComponent<DanceArrow>().display = display;
        return arrow;
    }

    /// <summary>
    /// The first arrow in hierarchy order whose isClone is set.
    /// </summary>
    static DanceArrow Oldest(DanceChannel lane) => lane.GetComponentsInChildren<DanceArrow>().FirstOrDefault(a => a.isClone);

    /// <summary>Runs frames until the oldest arrow is inside [from, to], then presses a key on it.</summary>
    static DanceArrow PressWhenAt(DanceChannel lane, float from, float to, Func<DanceArrow, KeyCode> key)
    {
        // Bounded at 2000 frames so an arrow that never arrives fails the test instead of hanging
        // it.
        for (int i = 0; i < 2000; i++)
        {
            var arrow = Oldest(lane);
            if (arrow != null && arrow.transform.position.x >= from && arrow.transform.position.x <= to)
            {
                // The key comes from the arrow itself, so callers can press its own key or a
                // deliberately wrong one.
                Input.PressKey(key(arrow));
                Host.Frame();
                return arrow;
            }
            Host.Frame();
        }
        throw new Exception("no arrow reached " + from);
    }

    [Fact]
    public void DanceArrowsAreJudgedByZoneAndRaiseAffection()
    {
        UnityEngine.Random.InitState(11);
        User.userData = new UserData();
        Add<DanceGameManager>().level = 2;
        var tip = BuildTip();
        var persion = AddInactive<Persion>("Anna");
        persion.npc = persion.gameObject.AddComponent<NPC>();
        persion.npc.speechLabel = "Anna";
        persion.gameObject.SetActive(true);
        var lane = AddInactive<DanceChannel>();
        lane.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1000, 20);
        lane.arrowPrefabs = Enumerable.Range(0, 4).Select(ArrowPrefab).ToArray();
        // Red spans -330 to -270 and yellow -400 to -200, both centred on x -300.
        lane.redZone = Box("red", -300, 60);
        lane.yellowZone = Box("yellow", -300, 200);
        lane.maxArrows = 4;
        lane.persion = persion;
        lane.gameObject.SetActive(true);
        Host.Frame();
        lane.BeginGame();

        // After 1.1 seconds the oldest arrow is shown; one more frame moves it left by 280 × 0.02
        // = 5.6.
        Host.Run(1.1f);
        var first = Oldest(lane);
        Assert.True(first.display.activeSelf);
        float x = first.transform.position.x;
        Host.Frame();
        Assert.Equal(x - 280 * 0.02f, first.transform.position.x, 2);

        // -310 to -290 lies inside red, so the right key gives Perfect! and GetHaoGan reaches 2.
        // -250 to -236 lies inside yellow but outside red, so Good! adds 1, reaching 3. A wrong
        // key inside red gives Miss! and no change.
        PressWhenAt(lane, -310, -290, a => a.key);
        Assert.Equal("Perfect!", tip.text.text);
        Assert.Equal(2, persion.GetHaoGan());
        PressWhenAt(lane, -250, -236, a => a.key);
        Assert.Equal("Good!", tip.text.text);
        Assert.Equal(3, persion.GetHaoGan());
        PressWhenAt(lane, -310, -290, a => a.key == KeyCode.LeftArrow ? KeyCode.RightArrow : KeyCode.LeftArrow);
        Assert.Equal("Miss!", tip.text.text);
        Assert.Equal(3, persion.GetHaoGan());

        var last = Oldest(lane);
        // The tip is hidden first. Letting the last arrow pass unpressed until it is destroyed
        // shows Miss! again, which stays up until between 2.9 and 3.1 seconds and leaves the value
        // at 3.
        tip.OnHide();
        while (last) Host.Frame();
        Assert.True(tip.text.gameObject.activeSelf);
        Assert.Equal("Miss!", tip.text.text);
        Host.Run(2.9f);
        Assert.True(tip.text.gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.False(tip.text.gameObject.activeSelf);
        Assert.Equal(3, persion.GetHaoGan());
    }
}
