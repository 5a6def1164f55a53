/*
 * Checks that player data saved into the GL_USER_SAVE global string comes back when a
 * SceneListener starts, and that JsonSerializableBase round-trips collections through their
 * companion string fields. The save tests fill User.userData with non-default values and save it.
 * They then put a fresh UserData in its place and load through LoadThroughSceneListener, so every
 * asserted value must come from the stored string. The serialisation test covers the types
 * SerializeObject rejects, an OnAfterDeserialize call with almost empty companions, a full round
 * trip of every list and map type, and fields emptied after an earlier save.
 */
using System;
using System.Collections.Generic;
using AC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerDataTests : WorldTest
{
    /// <summary>
    /// Loading is called before the listener is added, and the listener does the load in the one
    /// frame that follows. Asserting IsOk afterwards makes any caller fail here if that frame did
    /// not finish loading.
    /// </summary>
    static void LoadThroughSceneListener()
    {
        User.GetInst.Loading();
        var listener = Add<SceneListener>();
        listener.screen = Add<Image>("Screen");
        Host.Frame();
        Assert.True(User.GetInst.IsOk());
    }

    [Fact]
    public void SavedPlayerDataComesBackWhenASceneListenerLoadsIt()
    {
        User.userData = new UserData();
        User.userData.money = 320;
        User.userData.GetCloth("school").coats = false;
        User.userData.GetCloth("swim").bra = false;
        User.userData.GetCloth("swim").skirt = false;
        var anna = User.userData.GetFavoriteData("Anna");
        anna.value = 5;
        anna.sex_times = 2;
        User.userData.GetFavoriteData("Mia").value = 1;
        var ext = new UserExtData { name = "diary", strVal = "page", val = 7 };
        ext.SetMapVal("day", "3");
        ext.SetMapVal("mood", "good");
        ext.listVal.Add("first");
        ext.listVal.Add("second");
        User.userData.SetExtData(ext);
        User.GetInst.isOk = true;
        User.UpdateData();
        Assert.NotEqual("", GlobalVariables.GetStringValue(GlobalVariablesManager.GL_USER_SAVE));

        // Once the object is replaced, the values asserted below can only have come from the
        // stored string.
        User.userData = new UserData();
        LoadThroughSceneListener();

        UserData d = User.userData;
        Assert.Equal(320, d.money);
        Assert.False(d.GetCloth("school").coats);
        Assert.True(d.GetCloth("school").skirt);
        Assert.False(d.GetCloth("swim").bra);
        Assert.False(d.GetCloth("swim").skirt);
        Assert.True(d.GetCloth("swim").panty);
        Assert.Equal(5, d.GetFavoriteData("Anna").value);
        Assert.Equal(2, d.GetFavoriteData("Anna").sex_times);
        Assert.Equal(1, d.GetFavoriteData("Mia").value);
        UserExtData back = d.GetExtData("diary");
        Assert.Equal("page", back.GetStrVal());
        Assert.Equal(7, back.GetVal());
        Assert.Equal("3", back.GetMapVal("day", ""));
        Assert.Equal("good", back.GetMapVal("mood", ""));
        Assert.Equal(new List<string> { "first", "second" }, back.listVal);
    }

    [Fact]
    public void LoadingRunsTheSceneStartListAndKeepsTheDefaultsForAnEmptySave()
    {
        int started = 0;
        var onStart = Add<ActionList>();
        onStart.actions.Add(() => started++);
        KickStarter.sceneSettings.onStartList = onStart;
        User.userData = new UserData { money = 5 };

        LoadThroughSceneListener();

        Assert.Equal(1, started);
        Assert.Equal(1500, User.userData.money);
    }

    [Fact]
    public void ASaveWhileLoadingLeavesTheStoredStringAsItWas()
    {
        GlobalVariables.SetStringValue(GlobalVariablesManager.GL_USER_SAVE, "kept");
        User.GetInst.Loading();
        User.GetInst.SaveUserData();
        Assert.Equal("kept", GlobalVariables.GetStringValue(GlobalVariablesManager.GL_USER_SAVE));
    }

    [Fact]
    public void AnExtraDataWithAnEmptyMapSavesAndLoads()
    {
        User.userData = new UserData();
        var full = new UserExtData { name = "empty", val = 3 };
        full.SetMapVal("hat", "red");
        full.SetMapVal("shoe", "blue");
        User.userData.SetExtData(full);
        User.GetInst.isOk = true;
        User.GetInst.SaveUserData();
        LoadThroughSceneListener();
        Assert.Equal(2, User.userData.GetExtData("empty").mapVal.Count);

        User.userData.SetExtData(new UserExtData { name = "empty", val = 3 });
        User.GetInst.SaveUserData();
        LoadThroughSceneListener();

        Assert.Equal(3, User.userData.GetExtData("empty").GetVal());
        Assert.Empty(User.userData.GetExtData("empty").mapVal);
    }

    [Fact]
    public void TheSerialisationCheckLogsTheNameFromTheDictionary()
    {
        Add<TestScript>();
        Host.Frame();
        // The expected log has two spaces between "is" and "dictname", and Contains matches that
        // exact text.
        Assert.Contains("test2 name is  dictname", logs);
    }

    [Serializable]
    class NoCompanion : JsonSerializableBase
    {
        public List<int> numbers = new List<int>();
        public override void _SetUUID() { }
    }

    [Serializable]
    class IntKeys : JsonSerializableBase
    {
        [NonSerialized] public Dictionary<int, int> map = new Dictionary<int, int> { [1] = 2 };
        public string _map;
        public override void _SetUUID() { }
    }

    [Serializable]
    class Values : JsonSerializableBase
    {
        [NonSerialized] public List<int> ints = new List<int>();
        [NonSerialized] public List<float> floats = new List<float>();
        [NonSerialized] public List<bool> flags = new List<bool>();
        [NonSerialized] public Dictionary<string, int> intMap = new Dictionary<string, int>();
        [NonSerialized] public Dictionary<string, float> floatMap = new Dictionary<string, float>();
        [NonSerialized] public Dictionary<string, bool> flagMap = new Dictionary<string, bool>();
        [NonSerialized] public Dictionary<string, long> longMap = new Dictionary<string, long>();
        public string _ints, _floats, _flags, _intMap, _floatMap, _flagMap, _longMap;
        public override void _SetUUID() { }
    }

    [Fact]
    public void SerialisationRulesAndErrors()
    {
        Assert.Throws<Exception>(() => JsonSerializableBase.SerializeObject(new NoCompanion()));
        Assert.Throws<Exception>(() => JsonSerializableBase.SerializeObject(new IntKeys()));

        var unsaved = new Values { ints = new List<int> { 4 }, _ints = "[]", _floats = "", _flags = "", _intMap = "", _floatMap = "", _flagMap = "", _longMap = "" };
        unsaved.OnAfterDeserialize();
        Assert.Equal(new List<int> { 4 }, unsaved.ints);

        var v = new Values
        {
            ints = new List<int> { 1, -2 },
            floats = new List<float> { 1.5f },
            flags = new List<bool> { true, false },
            intMap = new Dictionary<string, int> { ["a"] = 3 },
            floatMap = new Dictionary<string, float> { ["b"] = 0.25f },
            flagMap = new Dictionary<string, bool> { ["c"] = true },
            longMap = new Dictionary<string, long> { ["d"] = 5000000000 },
        };
        var back = JsonSerializableBase.DeserializeObject<Values>(JsonSerializableBase.SerializeObject(v));
        Assert.Equal(new List<int> { 1, -2 }, back.ints);
        Assert.Equal(new List<float> { 1.5f }, back.floats);
        Assert.Equal(new List<bool> { true, false }, back.flags);
        Assert.Equal(3, back.intMap["a"]);
        Assert.Equal(0.25f, back.floatMap["b"]);
        Assert.True(back.flagMap["c"]);
        Assert.Equal(5000000000, back.longMap["d"]);

        // Maps and a nested object emptied after an earlier save come back empty, not as before.
        var data = new TestData();
        data.dict["a"] = 1;
        data.test2Dict["b"] = new TestData2();
        // The returned string is discarded; this call is the earlier save the comment above refers
        // to.
        JsonSerializableBase.SerializeObject(data);
        (data.dict, data.test2Dict, data.t2) = (null, null, null);
        var emptied = JsonSerializableBase.DeserializeObject<TestData>(JsonSerializableBase.SerializeObject(data));
        // The emptied dictionaries come back as empty collections, while the emptied nested object
        // comes back as null.
        Assert.Empty(emptied.dict);
        Assert.Empty(emptied.test2Dict);
        Assert.Null(emptied.t2);
    }
}
