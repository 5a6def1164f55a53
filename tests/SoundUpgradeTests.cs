/*
 * Tests sound playback by key at the option volumes, one-shot sound triggers, and upgrade tables
 * looked up by level or by name. Cfg builds a config whose clip is named after its key, so
 * assertions can tell clips apart by name. Upgrades builds an UpgradeManager inactive, puts the
 * configs into its private field by reflection, then activates it and runs a frame, so its tables
 * exist before the first query. Missing levels, names and keys return fixed fallbacks or the
 * caller's default.
 */
using System.Collections.Generic;
using System.Reflection;
using AC;
using UnityEngine;
using Xunit;

public class SoundUpgradeTests : WorldTest
{
    static SoundCfg Cfg(string key) => new SoundCfg { key = key, sound = new AudioClip { name = key } };

    [Fact]
    public void SoundsPlayByKeyAtTheOptionsVolumes()
    {
        // After one frame the BGM source volume equals musicVolume (0.05). With sfxVolume at 0.8,
        // the log for a one-shot is expected to read "volume 8".
        Options.optionsData.musicVolume = 0.05f;
        Options.optionsData.sfxVolume = 0.8f;
        var sound = Add<SoundManager>();
        sound.sounds = new[] { Cfg("click"), Cfg("theme"), Cfg("rain") };
        Host.Frame();
        Assert.Equal(0.05f, sound.audioSource.volume);

        sound.PlayOneShot("click");
        // An unknown key plays nothing and logs nothing, so exactly one PlayOneShot line is
        // logged.
        sound.PlayOneShot("unknown");
        Assert.Single(logs, l => l.StartsWith("PlayOneShot"));
        Assert.Contains("PlayOneShot click volume 8", logs);

        sound.PlayBgm("theme");
        Assert.True(sound.audioSource.isPlaying);
        Assert.True(sound.audioSource.loop);
        // Calling PlayBgm again swaps the clip to "rain" and keeps it playing.
        sound.PlayBgm("rain");
        Assert.Equal("rain", sound.audioSource.clip.name);
        Assert.True(sound.audioSource.isPlaying);
        sound.StopBgm();
        Assert.False(sound.audioSource.isPlaying);

        // A music volume of 0 gives a source volume of 0.01 after the next frame, not silence.
        Options.optionsData.musicVolume = 0f;
        Host.Frame();
        Assert.Equal(0.01f, sound.audioSource.volume);
    }

    [Fact]
    public void ALargeSoundTableIsLookedUpByDictionaryAndTheScaleRule()
    {
        var sound = Add<SoundManager>();
        var cfgs = new List<SoundCfg>();
        for (int i = 0; i < 1000; i++) cfgs.Add(Cfg("s" + i));
        cfgs.Add(new SoundCfg { key = "s5", sound = new AudioClip { name = "later" } });
        sound.sounds = cfgs.ToArray();
        Host.Frame();
        Assert.Equal("later", sound.GetSound("s5").name);
        Assert.Null(sound.GetSound("none"));

        // These are worked values of ConvertToGreaterThanOne: 0.05 gives 10, 0.5 gives 1, and 0
        // gives 100.
        Assert.Equal(10f, sound.ConvertToGreaterThanOne(0.05f));
        Assert.Equal(1f, sound.ConvertToGreaterThanOne(0.5f));
        Assert.Equal(100f, sound.ConvertToGreaterThanOne(0f));
    }

    [Fact]
    public void ASoundProxyRunsItsSoundsActionListOnce()
    {
        int played = 0;
        var auto = Add<AutoRunActionList>();
        auto.key = "door";
        auto.autoRun = true;
        auto.proxy = Add<SceneActionProxy>("door sound");
        auto.proxy.actionList = Add<ActionList>();
        auto.proxy.actionList.actions.Add(() => played++);
        // The proxy object is inactive, yet after four frames its list has run exactly once. The
        // trigger's play flag is cleared, which keeps later frames from replaying the sound.
        auto.proxy.gameObject.SetActive(false);
        var se = Add<SeManager>();
        se.sounds = new[] { auto };
        var trigger = Add<SeProxy>();
        trigger.key = "door";
        trigger.play = true;
        Host.Frame(4);
        Assert.Equal(1, played);
        Assert.False(trigger.play);
        // Playing a key that is not in the sounds throws KeyNotFoundException rather than being
        // ignored.
        Assert.Throws<KeyNotFoundException>(() => se.Play("bell"));
    }

    static UpgradeManager Upgrades(bool isExt, params UpgradeConfig[] configs)
    {
        var manager = AddInactive<UpgradeManager>();
        manager.isExt = isExt;
        // The inspector's list of configs.
        typeof(UpgradeManager).GetField("upgradeConfigs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, configs);
        // Activation comes after the reflection write so that start-up builds its tables from
        // these configs.
        manager.gameObject.SetActive(true);
        Host.Frame();
        return manager;
    }

    [Fact]
    public void UpgradeTablesByLevelAndByName()
    {
        var icon = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        // Level 2 appears twice: the first config (200) is kept and a duplicate warning is logged.
        // Level 3 counts as the max level and level 2 does not.
        var levels = Upgrades(false,
            new UpgradeConfig { level = 1, required = 100, max = 10, intervalVal = 2, increaseVal = 3, unlockMney = 50, age = 18, icon = icon, maxEnergy = 20, stand = icon },
            new UpgradeConfig { level = 2, required = 200 },
            new UpgradeConfig { level = 2, required = 999 },
            new UpgradeConfig { level = 3, required = 0 });
        Assert.Equal(100, levels.GetRequiredForLevel(1));
        Assert.Equal(10, levels.GetMaxForLevel(1));
        Assert.Equal(2, levels.GetIntervalForLevel(1));
        Assert.Equal(3, levels.GetIncreaseForLevel(1));
        Assert.Equal(50, levels.GetUnlockMoneyForLevel(1));
        Assert.Equal(18, levels.GetAgeForLevel(1));
        Assert.Same(icon, levels.GetIconForLevel(1));
        Assert.Equal(20, levels.GetMaxEnergyForLevel(1));
        Assert.Same(icon, levels.GetStandForLevel(1));
        Assert.Equal(200, levels.GetRequiredForLevel(2));
        Assert.Contains("Warning: Duplicate level found: 2", logs);
        Assert.False(levels.IsMaxLevelForLevel(2));
        Assert.True(levels.IsMaxLevelForLevel(3));

        var controller = new RuntimeAnimatorController();
        var names = Upgrades(true,
            new UpgradeConfig { name = "a", playController = controller, extData = new[] { new UpgradeExtData { key = "k1", val = "v1" }, new UpgradeExtData { key = "k2", sprite = icon } } },
            new UpgradeConfig { name = "b", extData = new[] { new UpgradeExtData { key = "k1", val = "b1" }, new UpgradeExtData { key = "k3", val = "b3" } } });
        Assert.Equal("v1", names.GetExtValue("a", "k1", "def"));
        Assert.Equal("b3", names.GetExtValue("b", "k3", "def"));
        Assert.Same(icon, names.GetExtSprite("a", "k2"));
        Assert.Same(controller, names.GetAnimationControllerForName("a"));
    }

    [Fact]
    public void MissingLevelsAndNamesFallBack()
    {
        // A missing level returns -1 for required, max, interval and increase, 9999999 for unlock
        // money, 99 for age, 100 for max energy and null for icon and stand. It also counts as the
        // max level.
        var levels = Upgrades(false, new UpgradeConfig { level = 1 });
        Assert.Equal(-1, levels.GetRequiredForLevel(9));
        Assert.Equal(-1, levels.GetMaxForLevel(9));
        Assert.Equal(-1, levels.GetIntervalForLevel(9));
        Assert.Equal(-1, levels.GetIncreaseForLevel(9));
        Assert.True(levels.IsMaxLevelForLevel(9));
        Assert.Equal(9999999, levels.GetUnlockMoneyForLevel(9));
        Assert.Equal(99, levels.GetAgeForLevel(9));
        Assert.Null(levels.GetIconForLevel(9));
        Assert.Equal(100, levels.GetMaxEnergyForLevel(9));
        Assert.Null(levels.GetStandForLevel(9));

        var names = Upgrades(true, new UpgradeConfig { name = "a", extData = new UpgradeExtData[0] });
        // An unknown ext key or config name returns the default passed in, and an unknown name
        // gives null for the sprite and the controller.
        Assert.Equal("def", names.GetExtValue("a", "none", "def"));
        Assert.Equal("def", names.GetExtValue("z", "k", "def"));
        Assert.Null(names.GetExtSprite("z", "k"));
        Assert.Null(names.GetAnimationControllerForName("z"));
    }
}
