/*
 * Checks that GlobalVariablesManager resets the shared game globals on its first start, and that
 * its static setters and getters round-trip. The test first dirties each value it later checks and
 * clears isInited so the next start counts as the first. It then adds the component and runs a
 * frame. A second Init, reached through SceneListener.ResetGlobal, must leave the values changed
 * afterwards intact.
 */
using AC;
using UnityEngine;
using Xunit;

public class GlobalStateTests : WorldTest
{
    [Fact]
    public void StartInitialisesTheGameStateOnceAndTheSettersChangeIt()
    {
        // isInited is static, so clearing it lets this manager perform the first-time reset even
        // if an earlier test already did.
        GlobalVariablesManager.isInited = false;
        GlobalVariables.SetBooleanValue(GlobalVariablesManager.GL_RET_VALUE, true);
        GlobalVariables.SetStringValue(GlobalVariablesManager.GL_LAST_DIALOG, "hello");
        GlobalVariables.SetStringValue(GlobalVariablesManager.GL_USER_SAVE, "{}");
        GlobalVariables.SetFloatValue(GlobalVariablesManager.GAME_TIME, 9f);
        GlobalVariablesManager.SetOnSpeech(true);
        SpeechHideUIMap.storyLevel = 2;
        // Kept so the test can prove that the reset installs a new UserData, which starts with
        // 1500 money.
        var oldUser = User.userData;

        Add<GlobalVariablesManager>();
        Host.Frame();

        Assert.False(GlobalVariables.GetBooleanValue(GlobalVariablesManager.GL_RET_VALUE));
        Assert.False(GlobalVariables.GetBooleanValue(GlobalVariablesManager.WHILE_BREAK_TAG));
        Assert.Equal("", GlobalVariables.GetStringValue(GlobalVariablesManager.GL_BACK_LOG));
        Assert.Equal("", GlobalVariables.GetStringValue(GlobalVariablesManager.GL_LAST_DIALOG));
        Assert.False(GlobalVariables.GetBooleanValue(GlobalVariablesManager.IS_RIVER));
        Assert.Equal("", GlobalVariables.GetStringValue(GlobalVariablesManager.GL_USER_SAVE));
        Assert.True(GlobalVariablesManager.IsFirstPlayer());
        Assert.Equal(0f, GlobalVariablesManager.GetGameTime());
        Assert.Equal(0, SpeechHideUIMap.storyLevel);
        Assert.False(GlobalVariablesManager.IsOnSpeech());
        Assert.NotSame(oldUser, User.userData);
        Assert.Equal(1500, User.userData.money);

        GlobalVariablesManager.SetTrueResult();
        Assert.True(GlobalVariables.GetBooleanValue(GlobalVariablesManager.GL_RET_VALUE));
        GlobalVariablesManager.SetFalseResult();
        Assert.False(GlobalVariables.GetBooleanValue(GlobalVariablesManager.GL_RET_VALUE));
        GlobalVariablesManager.SetWhileBreak();
        Assert.True(GlobalVariables.GetBooleanValue(GlobalVariablesManager.WHILE_BREAK_TAG));
        GlobalVariablesManager.SetWhileNotBreak();
        Assert.False(GlobalVariables.GetBooleanValue(GlobalVariablesManager.WHILE_BREAK_TAG));
        GlobalVariablesManager.ChangeFirstPlayer();
        Assert.False(GlobalVariablesManager.IsFirstPlayer());
        GlobalVariablesManager.UpdateGameTime(42.5f);
        Assert.Equal(42.5f, GlobalVariablesManager.GetGameTime());
        GlobalVariablesManager.SetOnSpeech(true);
        Assert.True(GlobalVariablesManager.IsOnSpeech());

        // A later Init, as SceneListener.ResetGlobal makes, changes nothing.
        Add<SceneListener>().ResetGlobal();
        Assert.False(GlobalVariablesManager.IsFirstPlayer());
        Assert.Equal(42.5f, GlobalVariablesManager.GetGameTime());
        Assert.True(GlobalVariablesManager.IsOnSpeech());
        // The speech flag is static state, so it is switched off again before the test ends.
        GlobalVariablesManager.SetOnSpeech(false);
    }
}
