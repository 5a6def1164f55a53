/*
 * Tests scene start-up, scene buttons and name lookups, scene checks, and how speech, stories,
 * displays and idle time show or hide objects. Components are usually added inactive, have their
 * fields wired, and are then activated, so their start-up code sees the wiring. The ran field
 * records markers from init actions and sprite clicks in order, and tests compare it with exact
 * strings. Several tests switch the static speech flag, game state, debug or river settings and
 * story level, then set them back.
 */
using AC;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneTests : WorldTest
{
    SceneListener listener;
    EnvManager env;
    /// <summary>
    /// Each marker ends in a space, so expected values such as "1:0 2 " include a trailing space.
    /// </summary>
    string ran = "";

    void BuildScene(string scene)
    {
        SceneManager.LoadScene(scene);
        listener = AddInactive<SceneListener>();
        listener.screen = Add<Image>("Screen");
        listener.screen.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        listener.gameObject.SetActive(true);
        env = AddInactive<EnvManager>();
        env.spriteRenderer = Add<SpriteRenderer>();
        env.bg = new GameObject("bg");
        env.bg.AddComponent<RectTransform>();
        env.trailObj = new GameObject("trail");
        env.trailObj.SetActive(false);
        // The three init actions are expected to leave ran as "1:0 2 ". The first runs while
        // Time.timeScale is 0, the second runs, and the third does not; the scale is 1 again
        // afterwards.
        env.onInitActions = new[]
        {
            Action(() => ran += "1:" + Time.timeScale + " "),
            Action(() => { ran += "2 "; GlobalVariables.SetBooleanValue(8, false); }),
            Action(() => ran += "3 "),
        };
        env.gameObject.SetActive(true);
        Host.Frame();
    }

    /// <summary>
    /// Wraps a delegate in a SceneActionProxy that has its own ActionList, which is the form
    /// onInitActions takes.
    /// </summary>
    static SceneActionProxy Action(System.Action action)
    {
        var proxy = Add<SceneActionProxy>();
        proxy.actionList = Add<ActionList>();
        proxy.actionList.actions.Add(action);
        return proxy;
    }

    [Fact]
    public void ASceneStartsRunsItsInitActionsAndCopiesTheBackground()
    {
        var cen = Add<CenGroup>();
        cen.obj = new GameObject("river only");
        cen.obj.SetActive(false);
        BuildScene("Room");

        Assert.Equal("1:0 2 ", ran);
        Assert.Equal(1f, Time.timeScale);
        // Starting a scene other than the title sets a 1920-wide fullscreen landscape screen,
        // resizes bg to 1280 by 720, fades the screen image to alpha 0 and clears IS_INTITLE. The
        // "Title" test expects alpha 1 and IS_INTITLE set instead.
        Assert.Equal(1920, Screen.width);
        Assert.True(Screen.fullScreen);
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.Equal(new Vector2(1280, 720), env.bg.GetComponent<RectTransform>().sizeDelta);
        Assert.Same(listener.screen.sprite, env.spriteRenderer.sprite);
        Assert.True(env.trailObj.activeSelf);
        Assert.Equal(0f, listener.screen.color.a);
        Assert.False(GlobalVariables.GetBooleanValue(GlobalVariablesManager.IS_INTITLE));
        Assert.True(cen.obj.activeSelf);
    }

    [Fact]
    public void TheTitleKeepsTheScreenImage()
    {
        BuildScene("Title");
        Assert.True(GlobalVariables.GetBooleanValue(GlobalVariablesManager.IS_INTITLE));
        Assert.Equal(1f, listener.screen.color.a);
    }

    [Fact]
    public void AButtonLoadsItsSceneAndShowsWhereItGoes()
    {
        GlobalVariablesManager.SetOnSpeech(false);
        SceneManager.LoadScene("Room");
        var tip = BuildTip();
        var direct = AddInactive<DirectData>();
        direct.gameObject.AddComponent<GlobalDataManager>().key = "scene_name";
        direct.sceneName = "Beach";
        direct.button = Add<Button>();
        direct.button.image = Add<Image>();
        direct.gameObject.SetActive(true);
        var list = Add<SceneList>();
        list.list = new[] { Add<SceneData>(), Add<SceneData>() };
        // Both entries share the scene name "Beach". GetName returns the first entry's display
        // name, and it returns "" for a name that is not in the list.
        list.list[0].sceneName = list.list[1].sceneName = "Beach";
        list.list[0].displayName = "Sunny beach";
        list.list[1].displayName = "Other";
        Host.Frame();
        Assert.True(direct.button.gameObject.activeSelf);
        Assert.Equal("Sunny beach", SceneList.GetInst().GetName("Beach"));
        Assert.Equal("", SceneList.GetInst().GetName("Nowhere"));

        direct.SendMessage("OnMouseEnter");
        Assert.Equal("goto Beach", tip.text.text);
        direct.SendMessage("OnMouseExit");
        Assert.False(tip.text.gameObject.activeSelf);

        // A click while the game is Paused leaves the scene on "Room"; the same click in Normal
        // state loads "Beach".
        KickStarter.stateHandler.gameState = GameState.Paused;
        direct.OnClick();
        Assert.Equal("Room", SceneManager.GetActiveScene().name);
        KickStarter.stateHandler.gameState = GameState.Normal;
        direct.OnClick();
        Assert.Equal("Beach", SceneManager.GetActiveScene().name);

        var here = Add<SceneCheck>();
        here.sceneName = "Beach";
        var elsewhere = Add<SceneCheck>();
        elsewhere.sceneName = "Room";
        int debugRuns = 0;
        elsewhere.actionList = Add<ActionList>();
        elsewhere.actionList.actions.Add(() => debugRuns++);
        // isDebug is static, so it is turned on only for this one frame and restored in finally.
        // In that frame the check for the active scene keeps its object, while the check for
        // "Room" deactivates its object and runs its list once.
        PlayerVersion.isDebug = true;
        try { Host.Frame(); }
        finally { PlayerVersion.isDebug = false; }
        Assert.True(here.gameObject.activeSelf);
        Assert.False(elsewhere.gameObject.activeSelf);
        Assert.Equal(1, debugRuns);

        // The button hides while speech is on, and it also stays hidden once speech is off if its
        // scene name is empty.
        GlobalVariablesManager.SetOnSpeech(true);
        Host.Frame();
        Assert.False(direct.button.gameObject.activeSelf);
        GlobalVariablesManager.SetOnSpeech(false);
        direct.sceneName = "";
        Host.Frame();
        Assert.False(direct.button.gameObject.activeSelf);
    }

    SpriteListener ClickableSprite(string scene)
    {
        var sprite = AddInactive<SpriteListener>();
        sprite.gameObject.AddComponent<SpriteRenderer>();
        sprite.globalDataManager = sprite.gameObject.AddComponent<GlobalDataManager>();
        sprite.globalDataManager.key = "target";
        sprite.sceneName = scene;
        sprite.tips = "Enter";
        sprite.isAutoDisable = true;
        sprite.actionList = Add<ActionList>();
        sprite.actionList.actions.Add(() => ran += sprite.globalDataManager.GetData("target") + " ");
        sprite.gameObject.SetActive(true);
        return sprite;
    }

    [Fact]
    public void SpeechHidesTheUIAndTheSpritesUntilItEnds()
    {
        // storyLevel is static, so it is reset here to keep earlier tests from changing this
        // test's start.
        SpeechHideUIMap.ResetStoryLevel();
        GlobalVariablesManager.SetOnSpeech(false);
        var tip = BuildTip();
        var hidden = new[] { Add<SpeechHideUI>(), Add<SpeechHideUI>() };
        var map = Add<SpeechHideUIMap>();
        var sprite = ClickableSprite("Shop");
        sprite.transform.localScale = new Vector3(2, 2, 2);
        var speaker = AddInactive<EnvManager>();
        Add<CustomSpeechManager>();
        Host.Frame();
        Assert.NotNull(CustomSpeechManager.GetInst());

        speaker.StartSpeech();
        Host.Frame();
        Assert.All(hidden, h => Assert.False(h.gameObject.activeSelf));
        Assert.Equal(Vector3.zero, sprite.transform.localScale);
        sprite.SendMessage("OnMouseDown");
        Assert.Equal("", ran);

        speaker.EndSpeech();
        Host.Frame();
        Assert.All(hidden, h => Assert.True(h.gameObject.activeSelf));
        Assert.Equal(new Vector3(2, 2, 2), sprite.transform.localScale);

        sprite.SendMessage("OnMouseEnter");
        Assert.Equal("Enter", tip.text.text);
        // Hovering tints the sprite away from white, and leaving it restores white.
        Assert.NotEqual(Color.white, sprite.GetComponent<SpriteRenderer>().color);
        sprite.SendMessage("OnMouseExit");
        Assert.Equal(Color.white, sprite.GetComponent<SpriteRenderer>().color);
        // The click while Paused is ignored, which is why ran holds "Shop " only once.
        KickStarter.stateHandler.gameState = GameState.Paused;
        sprite.SendMessage("OnMouseDown");
        KickStarter.stateHandler.gameState = GameState.Normal;
        sprite.SendMessage("OnMouseDown");
        Assert.Equal("Shop ", ran);

        // A story hides the same SpeechHideUI objects as speech does, and ending it brings
        // storyLevel back to 0.
        map.StartStory();
        Host.Frame();
        Assert.All(hidden, h => Assert.False(h.gameObject.activeSelf));
        map.EndStory();
        Host.Frame();
        Assert.All(hidden, h => Assert.True(h.gameObject.activeSelf));
        Assert.Equal(0, SpeechHideUIMap.storyLevel);
    }

    [Fact]
    public void SpeechUIRules()
    {
        SpeechHideUIMap.ResetStoryLevel();
        var map = Add<SpeechHideUIMap>();
        // Ending a story that was never started still leaves storyLevel at 0, not below it.
        map.EndStory();
        Host.Frame();
        Assert.Equal(0, SpeechHideUIMap.storyLevel);

        GlobalVariablesManager.SetOnSpeech(true);
        var sprite = ClickableSprite("Shop");
        // With isOnSpeechDisable false, the sprite keeps scale one even though speech is on.
        sprite.isOnSpeechDisable = false;
        Host.Frame();
        Assert.Equal(Vector3.one, sprite.transform.localScale);
        GlobalVariablesManager.SetOnSpeech(false);
    }

    [Fact]
    public void DisplaysSwitchSpeechAndIdleTimeHidesObjects()
    {
        var display = AddInactive<UIDislpay>();
        var image = display.transform.gameObject.AddComponent<Image>();
        // The component's gameObject field is pointed at a separate panel, so the component's own
        // object is reached through display.transform.gameObject.
        display.gameObject = new GameObject("panel");
        display.disableUI = true;
        display.defaultHide = true;
        display.transform.gameObject.SetActive(true);
        Host.Frame();
        Assert.False(display.gameObject.activeSelf);

        // OnShow shows the panel and sets the speech flag, and OnHide clears that flag. OnHalfShow
        // sets the image alpha to 0.5, and OnResume sets it back to 1.
        display.OnShow();
        Assert.True(display.gameObject.activeSelf);
        Assert.True(GlobalVariablesManager.IsOnSpeech());
        display.OnHide();
        Assert.False(GlobalVariablesManager.IsOnSpeech());
        display.OnHalfShow();
        Assert.Equal(0.5f, image.color.a);
        display.OnResume();
        Assert.Equal(1f, image.color.a);

        display.limit = true;
        // With limit on and isRiver off, OnShow leaves the panel hidden. isRiver is static and is
        // restored to true in finally.
        PlayerVersion.isRiver = false;
        try
        {
            display.OnShow();
            Assert.False(display.gameObject.activeSelf);
        }
        finally { PlayerVersion.isRiver = true; }

        var idle = AddInactive<IdleTimeout>();
        idle.objectsToHide = new[] { new GameObject("hud") };
        idle.gameObject.SetActive(true);
        // After 6 seconds without input the listed objects are hidden, and one key press with a
        // frame brings them back.
        Host.Run(6f);
        Assert.False(idle.objectsToHide[0].activeSelf);
        Input.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.True(idle.objectsToHide[0].activeSelf);
    }
}
