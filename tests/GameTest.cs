using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays a fresh game through the player, as the start joins it: its own save folder,
/// the game's static state as on a new launch, and the player's lines captured.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Out = new StringWriter();
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Restart();
    }

    /// <summary>Quits and starts the program again: the save folder stays, everything else is new.</summary>
    protected void Restart()
    {
        Player.Out = TextWriter.Null;
        Player.Reset();
        UnityEngine.Random.InitState(1);
        ResetStatics(typeof(GameData).Assembly);
        ResetStatics(typeof(Player).Assembly);
        PlayerPrefs.Reload();
        Player.Out = Out;
        string scenes = Path.Combine(AppContext.BaseDirectory, "Scenes");
        Player.AddScene("Game", File.ReadAllText(Path.Combine(scenes, "Game.outline")));
        Player.AddScene("Black", File.ReadAllText(Path.Combine(scenes, "Black.outline")));
    }

    // A type initializer runs once a process (invoking it again does nothing), so each static field's first
    // value is kept and a string or value put back; any other reference goes back to null.
    static readonly Dictionary<FieldInfo, object> Initial = new Dictionary<FieldInfo, object>();

    static void ResetStatics(Assembly assembly)
    {
        foreach (var type in assembly.GetTypes())
        {
            if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine") || type.IsGenericTypeDefinition) continue;
            if (type.Name.Contains("<")) continue;
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral || f.IsInitOnly) continue;
                if (!Initial.TryGetValue(f, out object first)) Initial[f] = first = f.GetValue(null);
                f.SetValue(null, first is string || f.FieldType.IsValueType ? first : null);
            }
        }
    }

    protected static GameData Data { get { return GameData.GetInstance(); } }

    /// <summary>A saved game in that scene holding these keys (item_, archive_ or a flag), continued from the title.</summary>
    protected void Continue(string scene, params string[] keys)
    {
        Data.SceneString = scene;
        foreach (var key in keys)
        {
            if (key.StartsWith("item_")) Data.SetItemGet(key);
            else if (key.StartsWith("archive_")) Data.SetArchiveGet(key);
            else Data.SetEventFlg(key);
        }
        Start();
        Run("wait 5", "tap TitleMain/Start", "wait 2");
    }

    protected const string List = "Dbg/Scroll/Content/DbgListBtn(Clone)";

    /// <summary>The debug list's row of that scene (SceneData order).</summary>
    protected static string Row(string scene)
    {
        return List + "[" + (Data.GetSceneDic().Keys.ToList().IndexOf(scene) + 1) + "]";
    }

    protected void Start(string scene = "Game") { Player.Start(scene); }
    protected void Run(params string[] commands) { foreach (var c in commands) Player.Command(c); }
    protected string Output { get { return Out.ToString(); } }
    protected string Screen() { return string.Join("\n", Player.Look()); }
    protected void Clear() { Out.GetStringBuilder().Clear(); }

    public void Dispose()
    {
        Player.Out = TextWriter.Null;
        Player.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
