/*
 * Exercises the condition system against live components and records which branches run.
 * CondOperator compares a value read from a GlobalDataManager. CondActionList runs its CondActions
 * in order until one holds. SceneActionProxy chooses between its ActionList and an
 * ActionListAsset. UIDisplayCondition shows or hides an object from thresholds checked on Persion
 * components. The helpers build each piece from plain fields, and each branch appends a tag to the
 * string ran, so a test asserts both the order and the count of branches taken.
 */
using System;
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ConditionTests : WorldTest
{
    /// <summary>
    /// Stores value under key in a new GlobalDataManager; operators built by Op read their
    /// left-hand value from it.
    /// </summary>
    GlobalDataManager Source(string key, string value)
    {
        var source = Add<GlobalDataManager>();
        source.key = key;
        source.SetData(value);
        return source;
    }

    /// <summary>
    /// Wraps one delegate in a one-action ActionList, so a test can record exactly when a success
    /// or failed branch runs.
    /// </summary>
    static SceneActionProxy Proxy(Action action)
    {
        var proxy = Add<SceneActionProxy>();
        proxy.actionList = Add<ActionList>();
        proxy.actionList.actions.Add(action);
        return proxy;
    }

    /// <summary>
    /// Comparisons are numeric by default; passing isNumber false switches to the non-numeric
    /// comparison that OperatorRules exercises.
    /// </summary>
    static CondOperator Op(string name, CondSource source, CondType type, string val, bool isNumber = true) =>
        new CondOperator { name = name, source = source, type = type, condData = new CondData { val = val, isNumber = isNumber } };

    [Fact]
    public void AListRunsItsRulesUntilOneHoldsAndIsFoundThroughItsRoot()
    {
        // earn holds 2600. The first rule (below 2000) fails and runs F1. The second (above 2500
        // and equal to 2600) holds and runs S2. The list then stops, so S3 never runs even though
        // its rule would also hold.
        var earn = Source("earn_money", "2600");
        string ran = "";
        var root = Add<CondActionRoot>();
        var list = Add<CondActionList>();
        list.name = "reward";
        list.root = root;
        list.actions = new[]
        {
            new CondAction { op = Op("low", earn, CondType.Below, "2000"), success = Proxy(() => ran += "S1 "), failed = Proxy(() => ran += "F1 ") },
            new CondAction
            {
                op = new CondOperator { name = "both", andList = new[] { Op("above", earn, CondType.Above, "2500"), Op("is", earn, CondType.Is, "2600") } },
                success = Proxy(() => ran += "S2 "), failed = Proxy(() => ran += "F2 "),
            },
            new CondAction { op = Op("later", earn, CondType.Is, "2600"), success = Proxy(() => ran += "S3 ") },
        };
        Host.Frame();

        root.GetAction("reward").Execute();
        Assert.Equal("F1 S2 ", ran);

        // While the game state is Paused, executing the root runs no branch, so ran stays
        // unchanged.
        KickStarter.stateHandler.gameState = GameState.Paused;
        root.Execute();
        Assert.Equal("F1 S2 ", ran);

        KickStarter.stateHandler.gameState = GameState.Normal;
        // With autoCheck on, the list reruns without an explicit call: two frames add two more F1
        // S2 passes.
        list.autoCheck = true;
        Host.Frame(2);
        Assert.Equal("F1 S2 F1 S2 F1 S2 ", ran);
        // A numeric operator whose source holds non-numeric text throws FormatException rather
        // than returning false.
        Assert.Throws<FormatException>(() => Op("text", Source("word", "abc"), CondType.Is, "1").Execute());
    }

    [Fact]
    public void AProxyPrefersItsAssetAndCanIgnoreThePause()
    {
        string ran = "";
        // Without an asset the proxy runs its ActionList. Once actionListAsset is set it runs the
        // asset instead, and with checkPause off it still runs while Paused. That gives one list
        // entry and two asset entries.
        var proxy = Proxy(() => ran += "list ");
        proxy.Call();
        proxy.actionListAsset = new ActionListAsset();
        proxy.actionListAsset.actions.Add(() => ran += "asset ");
        proxy.Call();
        KickStarter.stateHandler.gameState = GameState.Paused;
        proxy.checkPause = false;
        proxy.Call();
        Assert.Equal("list asset asset ", ran);
    }

    [Fact]
    public void OperatorRules()
    {
        var good = Source("rule_good", "5");
        var bad = Source("rule_bad", "not a number");
        // And stops at the first false, or at the first true: the bad source is never parsed.
        Assert.False(new CondOperator { andList = new[] { Op("f", good, CondType.Below, "1"), Op("x", bad, CondType.Is, "1") } }.Execute());
        Assert.True(new CondOperator { orList = new[] { Op("t", good, CondType.Above, "1"), Op("x", bad, CondType.Is, "1") } }.Execute());

        var not = Op("not", good, CondType.Is, "5");
        not.isNot = true;
        Assert.False(not.Execute());

        // As text, 5 above 1 holds, so the negated operator is false; text equality of 5 with 5
        // holds.
        var text = Op("text", good, CondType.Above, "1", isNumber: false);
        text.isNot = true;
        Assert.False(text.Execute());
        Assert.True(Op("word", good, CondType.Is, "5", isNumber: false).Execute());

        var yes = Op("yes", good, CondType.Is, "5");
        var no = Op("no", good, CondType.Above, "9");
        var all = new CondOperator { name = "all", source = good, andList = new[] { yes, no } };
        // With isAfterCall set, each operator logs its own outcome and children log before their
        // parent. yes (5 is 5) succeeds, no (5 above 9) fails, and so the and-list all fails and
        // GL_RET_VALUE ends false. Running yes alone afterwards sets it true.
        yes.isAfterCall = no.isAfterCall = all.isAfterCall = true;
        Assert.False(all.Execute());
        Assert.Equal(new[] { "this is name=yes on success", "this is name=no on failed", "this is name=all on failed" },
            logs.Where(l => l.StartsWith("this is name=")));
        Assert.False(GlobalVariables.GetBooleanValue(GlobalVariablesManager.GL_RET_VALUE));
        yes.Execute();
        Assert.True(GlobalVariables.GetBooleanValue(GlobalVariablesManager.GL_RET_VALUE));
    }

    Persion Npc(string label)
    {
        // Fields are wired while the object is inactive, so they are already set when Unity runs
        // Awake and OnEnable on SetActive(true).
        var persion = AddInactive<Persion>(label);
        persion.npc = persion.gameObject.AddComponent<NPC>();
        persion.npc.speechLabel = label;
        persion.haogan_text = Add<Text>();
        persion.gameObject.SetActive(true);
        return persion;
    }

    static UIDisplayCondition Leaf(Persion persion, BaseCondition condition)
    {
        var leaf = Add<UIDisplayCondition>();
        leaf.persion = persion;
        leaf.condition = condition;
        // Every leaf compares its Persion against the threshold 3.
        leaf.value = "3";
        return leaf;
    }

    [Fact]
    public void AffectionDecidesWhatTheDisplayConditionsShow()
    {
        User.userData = new UserData();
        var anna = Npc("Anna");
        var mia = Npc("Mia");
        var atLeast = Add<HaoGanEnoughCondition>();
        var and = Add<UIDisplayCondition>();
        and.obj = new GameObject("and shown");
        and.andConditions = new[] { Leaf(anna, atLeast), Leaf(mia, atLeast) };
        var or = Add<UIDisplayCondition>();
        or.obj = new GameObject("or shown");
        or.orConditions = new[] { Leaf(anna, atLeast), Leaf(mia, atLeast) };
        var noObj = Add<UIDisplayCondition>();
        // noObj shares the and-leaves but has no obj to toggle, so its result is seen only through
        // GL_RET_VALUE.
        noObj.andConditions = and.andConditions;
        Host.Frame();
        // Anna at 5 and Mia at 1: the and-group needs both at 3 or more and stays hidden, while
        // the or-group needs only one and shows.
        anna.SetHaoGan(5);
        mia.SetHaoGan(1);
        Host.Frame();

        Assert.Equal("5", anna.haogan_text.text);
        Assert.False(and.obj.activeSelf);
        Assert.True(or.obj.activeSelf);
        mia.CheckHaoganEnough(3);
        Assert.False(GlobalVariables.GetBooleanValue(GlobalVariablesManager.GL_RET_VALUE));

        // Adding 2 lifts Mia to exactly 3, which passes, so the threshold is inclusive and the
        // and-group now shows.
        mia.IncHaoGan(2);
        Host.Frame();
        Assert.True(and.obj.activeSelf);
        Assert.Equal("3", mia.haogan_text.text);
        noObj.OnCheck();
        Assert.True(GlobalVariables.GetBooleanValue(GlobalVariablesManager.GL_RET_VALUE));
        // The decrement is written through to User.userData under the key Mia, leaving 2.
        mia.DecHaoGan(1);
        Assert.Equal(2, User.userData.GetFavoriteData("Mia").value);

        // A condition holding both an and-list and an or-list makes DoCheck throw.
        noObj.orConditions = or.orConditions;
        Assert.Throws<Exception>(() => noObj.DoCheck());
    }
}
