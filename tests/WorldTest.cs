using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh world and can read back what the game logged.</summary>
public abstract class WorldTest : IDisposable
{
    protected readonly List<string> logs = new List<string>();

    protected WorldTest()
    {
        Host.Reset();
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type) => logs.Add(type == LogType.Log ? condition : type + ": " + condition);

    public void Dispose() => Application.logMessageReceived -= OnLog;

    protected static T Add<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    /// <summary>Adds a script to an object that is inactive until the set-up has filled the script's fields.</summary>
    protected static T AddInactive<T>(string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    protected static GlobalTipManager BuildTip()
    {
        var tip = AddInactive<GlobalTipManager>();
        tip.bg = Add<UnityEngine.UI.Image>("TipBg");
        tip.text = Add<UnityEngine.UI.Text>("TipText");
        tip.text.gameObject.AddComponent<Rigidbody2D>();
        tip.gameObject.SetActive(true);
        return tip;
    }
}
