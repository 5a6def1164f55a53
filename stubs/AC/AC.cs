// Stand-in for the Adventure Creator framework (namespace AC): global variables by id, read from
// the game's own data file GlobalVariables.json beside the program; action lists whose actions
// are plain delegates that the scene set-up adds; the KickStarter's state handler, scene settings
// and cursor manager; NPCs with their speech label; and the player's options.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace AC
{
    public static class GlobalVariables
    {
        static readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        static readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        static readonly Dictionary<int, string> strings = new Dictionary<int, string>();

        static GlobalVariables()
        {
            Host.WorldReset += Load;
            Load();
        }

        /// <summary>Sets every variable to the initial value that the game's data file gives it.</summary>
        static void Load()
        {
            bools.Clear(); floats.Clear(); strings.Clear();
            string file = Path.Combine(AppContext.BaseDirectory, "GlobalVariables.json");
            if (!File.Exists(file)) return;
            foreach (var v in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateArray())
            {
                int id = v.GetProperty("id").GetInt32();
                JsonElement value = v.GetProperty("value");
                switch (v.GetProperty("type").GetString())
                {
                    case "bool": bools[id] = value.GetBoolean(); break;
                    case "float": floats[id] = value.GetSingle(); break;
                    case "string": strings[id] = value.GetString(); break;
                }
            }
        }

        public static bool GetBooleanValue(int id, bool synchronise = true) => bools.TryGetValue(id, out var v) && v;
        public static void SetBooleanValue(int id, bool value, bool synchronise = true) => bools[id] = value;
        public static float GetFloatValue(int id, bool synchronise = true) => floats.TryGetValue(id, out var v) ? v : 0f;
        public static void SetFloatValue(int id, float value, bool synchronise = true) => floats[id] = value;
        public static string GetStringValue(int id, bool synchronise = true) => strings.TryGetValue(id, out var v) ? v : "";
        public static void SetStringValue(int id, string value, bool synchronise = true) => strings[id] = value;
    }

    /// <summary>A scene's list of actions; Interact runs them in order.</summary>
    public class ActionList : MonoBehaviour
    {
        public List<Action> actions = new List<Action>();

        public void Interact()
        {
            foreach (var action in actions.ToArray()) action();
        }
    }

    /// <summary>A list of actions kept as an asset rather than in a scene.</summary>
    public class ActionListAsset : UnityEngine.Object
    {
        public List<Action> actions = new List<Action>();

        public void Interact()
        {
            foreach (var action in actions.ToArray()) action();
        }
    }

    public enum GameState { Normal, Paused }

    public enum CursorDisplay { Always, Never }

    public class StateHandler
    {
        public GameState gameState = GameState.Normal;
    }

    public class SceneSettings
    {
        /// <summary>The list the scene runs when it starts, when it has one.</summary>
        public ActionList onStartList;

        public void OnStart()
        {
            if (onStartList) onStartList.Interact();
        }
    }

    public class CursorManager
    {
        public CursorDisplay cursorDisplay = CursorDisplay.Always;
    }

    public static class KickStarter
    {
        public static StateHandler stateHandler { get; private set; }
        public static SceneSettings sceneSettings { get; private set; }
        public static CursorManager cursorManager { get; private set; }

        static KickStarter()
        {
            Host.WorldReset += Reset;
            Reset();
        }

        static void Reset()
        {
            stateHandler = new StateHandler();
            sceneSettings = new SceneSettings();
            cursorManager = new CursorManager();
        }
    }

    public class NPC : MonoBehaviour
    {
        public string speechLabel = "";
    }

    public class OptionsData
    {
        public float musicVolume = 1f;
        public float sfxVolume = 1f;
    }

    public static class Options
    {
        public static OptionsData optionsData { get; private set; }

        static Options()
        {
            Host.WorldReset += () => optionsData = new OptionsData();
            optionsData = new OptionsData();
        }
    }
}
