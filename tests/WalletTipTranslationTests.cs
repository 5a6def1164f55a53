/*
 * Tests the money wallet and its display, the tip that fills ${key} markers from GlobalDataManager
 * stores, and UI translation pages. Values written with Store become readable through ${key} in
 * wallet parameters and tip text. Translation pages are built inactive with one language root
 * holding their lines, then activated. After that, the translation components and the static
 * DoTranslate look keys up for the current PlayerVersion.LANG.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WalletTipTranslationTests : WorldTest
{
    GlobalMoney wallet;
    MoneyText moneyText;
    /// <summary>
    /// Counts how many times the wallet's action list runs; the tests show it runs each time money
    /// falls short.
    /// </summary>
    int shortOfMoney;

    void BuildWallet()
    {
        wallet = Add<GlobalMoney>();
        wallet.actionList = Add<ActionList>();
        wallet.actionList.actions.Add(() => shortOfMoney++);
        moneyText = Add<MoneyText>();
        moneyText.money = Add<Text>();
        moneyText.bank = Add<Image>();
        moneyText.bankBg = Add<Image>();
        moneyText.moneyBg = Add<Image>();
        Host.Frame();
    }

    static GlobalDataManager Store(string key)
    {
        var store = Add<GlobalDataManager>();
        store.key = key;
        return store;
    }

    [Fact]
    public void TheWalletAddsSpendsAndShowsTheMoney()
    {
        BuildWallet();
        Store("price").SetData("300");
        wallet.IncMoney(200);
        wallet.IncMoneyWithParam("${price}");
        wallet.DecMoney(1000);
        Host.Frame();
        Assert.Equal("1000", moneyText.money.text);
        Assert.True(moneyText.money.gameObject.activeSelf);

        // The key is passed without ${}. Since 1000 is at least 300, GL_RET_VALUE becomes true and
        // the shortfall list does not run.
        wallet.CheckEnoughWithParamsAction("price");
        Assert.True(GlobalVariables.GetBooleanValue(GlobalVariablesManager.GL_RET_VALUE));
        Assert.Equal(0, shortOfMoney);
    }

    [Fact]
    public void ShortMoneyRunsTheActionListAndTheTitleHidesTheMoney()
    {
        BuildWallet();
        // 5000 is more than 1500, so DecMoney and CheckEnoughWithValueAction each run the list
        // once (2 in total) and the money stays 1500.
        wallet.DecMoney(5000);
        wallet.CheckEnoughWithValueAction(5000);
        Assert.Equal(2, shortOfMoney);
        Assert.False(GlobalVariables.GetBooleanValue(GlobalVariablesManager.GL_RET_VALUE));
        Assert.Equal(1500, wallet.GetMoney());

        // Spending exactly the whole balance is allowed and leaves 0.
        wallet.DecMoney(1500);
        Assert.Equal(0, wallet.GetMoney());

        // Once IS_INTITLE is set, the next frame hides the money text, the bank image and the
        // money background.
        GlobalVariables.SetBooleanValue(GlobalVariablesManager.IS_INTITLE, true);
        Host.Frame();
        Assert.False(moneyText.money.gameObject.activeSelf);
        Assert.False(moneyText.bank.gameObject.activeSelf);
        Assert.False(moneyText.moneyBg.gameObject.activeSelf);
    }

    [Fact]
    public void TheTipFillsKeysFromTheStoreAndFloatsUp()
    {
        var store = Store("scene_name");
        store.Clean();
        var tip = BuildTip();
        Host.Frame();
        Assert.False(tip.text.gameObject.activeSelf);
        store.SetData("Beach");

        tip.OnShow("goto ${scene_name}");
        Assert.Equal("goto Beach", tip.text.text);
        Assert.True(tip.bg.gameObject.activeSelf);
        // The tip floats upward each frame after OnShow. OnShowWithLastDialog shows GL_LAST_DIALOG
        // and puts the text back at the starting height.
        float y = tip.text.transform.position.y;
        Host.Frame();
        Assert.True(tip.text.transform.position.y > y);

        GlobalVariables.SetStringValue(GlobalVariablesManager.GL_LAST_DIALOG, "last words");
        tip.OnShowWithLastDialog();
        Assert.Equal("last words", tip.text.text);
        Assert.Equal(y, tip.text.transform.position.y);
        tip.OnHide();
        Assert.False(tip.text.gameObject.activeSelf);
        Assert.False(tip.bg.gameObject.activeSelf);

        store.Clean();
        Assert.Equal("", store.GetData("scene_name"));
    }

    [Fact]
    public void TipFillingRules()
    {
        var store = Store("known");
        store.Clean();
        store.SetData("K");
        var tip = BuildTip();
        Host.Frame();
        // An unknown key is replaced with nothing, which leaves two spaces in "a  b K". An
        // unclosed "${x" stays as literal text.
        tip.OnShow("a ${missing} b ${known}");
        Assert.Equal("a  b K", tip.text.text);
        tip.OnShow("open ${known} ${x");
        Assert.Equal("open K ${x", tip.text.text);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static void Line(GameObject parent, string key, string value)
    {
        var line = Child(parent, "line").AddComponent<UITranslateLine>();
        line.key = key;
        // The translation is stored as the line object's name, not in a text component.
        line.name = value;
    }

    /// <summary>
    /// Builds one inactive page with a single language root keyed by lang, lets fill add lines
    /// under that root, then activates the page.
    /// </summary>
    static UITranslatePage Page(string lang, System.Action<GameObject> fill)
    {
        var page = AddInactive<UITranslatePage>();
        var root = Child(page.gameObject, lang).AddComponent<UITranslateLang>();
        root.key = lang;
        fill(root.gameObject);
        page.langs = new[] { root };
        page.gameObject.SetActive(true);
        return page;
    }

    [Fact]
    public void APageTranslatesTextsTextMeshesAndTextArrays()
    {
        Page("jp", root =>
        {
            Line(root, "T.Hello", "konnichiwa");
            Line(root, "T.Bye", "sayonara");
            var group = Child(root, "group");
            var pair = Child(group, "pair").AddComponent<UITranslateLines>();
            (pair.key = Child(pair.gameObject, "k").AddComponent<TextMesh>()).text = "T.Thanks";
            (pair.value = Child(pair.gameObject, "v").AddComponent<TextMesh>()).text = "arigatou";
        });
        var text = AddInactive<UITranslateElement>();
        text.gameObject.AddComponent<Text>().text = "T.Hello";
        text.gameObject.SetActive(true);
        var mesh = AddInactive<UITranslateElements>();
        mesh.gameObject.AddComponent<TextMesh>().text = "T.Thanks";
        mesh.gameObject.SetActive(true);
        var texts = Add<UITranslateText>();
        texts.texts = new[] { Add<Text>(), Add<Text>() };
        texts.texts[0].text = "T.Bye";
        // A key with no translation is left as written.
        texts.texts[1].text = "T.Unknown";

        Host.Frame();

        Assert.Equal("konnichiwa", text.GetComponent<Text>().text);
        Assert.Equal("arigatou", mesh.GetComponent<TextMesh>().text);
        Assert.Equal("sayonara", texts.texts[0].text);
        Assert.Equal("T.Unknown", texts.texts[1].text);
    }

    [Fact]
    public void LaterPagesOverwriteEqualKeysAndAnUnknownLanguageKeepsTheText()
    {
        Page("jp", root => Line(root, "T.Over", "first"));
        Host.Frame();
        Assert.Equal("first", UITranslatePage.DoTranslate("T.Over"));
        // A second page for the same language and key replaces the earlier value in the static
        // table.
        Page("jp", root => Line(root, "T.Over", "second"));
        Host.Frame();
        Assert.Equal("second", UITranslatePage.DoTranslate("T.Over"));

        string lang = PlayerVersion.LANG;
        // With a language that has no page, DoTranslate returns the key itself. LANG is static and
        // is restored in finally.
        PlayerVersion.LANG = "none";
        try { Assert.Equal("T.Over", UITranslatePage.DoTranslate("T.Over")); }
        finally { PlayerVersion.LANG = lang; }
    }
}
