/*
 * Each test instance owns a fresh temporary folder holding settings.txt, the data folder and the
 * cloud folder. Starting writes default settings plus the test's own, loads the scene and runs
 * half a second of frames before any check. Helpers send the host's commands through Program.Run
 * and look objects up by path, treating an ArgumentException from Program.Find as absent. Tests
 * run one at a time because Settings, Engine and PhoneInfo are static and shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game in the host's scene with the given settings, in a folder of its own, and drives
/// it with the host's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected SceneBuilder Scene;
    protected App App => Scene.App;
    protected string DataPath => Path.Combine(Folder, "data");

    protected void Settle(params string[] settings)
    {
        Directory.CreateDirectory(Folder);
        string file = Path.Combine(Folder, "settings.txt");
        // Defaults come first and the test's settings follow, so a test such as cloudFolder= is
        // expected to override the default value.
        File.WriteAllLines(file, new[] { "dataPath=" + DataPath, "cloudFolder=" + Path.Combine(Folder, "cloud"), "playerId=P-1", "androidId=9774d56d682e549c" }.Concat(settings));
        Settings.Load(file);
        // A fresh start of the player: the device facts that PhoneInfo keeps are forgotten.
        foreach (var field in typeof(PhoneInfo).GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
        {
            // Every static field of PhoneInfo is reset. Dictionaries are emptied in place, value
            // types go to their default, such as 0 or false, and references go to null. Emptying
            // in place also covers readonly dictionaries, which SetValue could not replace.
            if (field.GetValue(null) is System.Collections.IDictionary facts) facts.Clear();
            else field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        }
    }

    protected void Start(params string[] settings)
    {
        Settle(settings);
        Scene = SceneBuilder.Load();
        Frames(30);
    }

    protected void SaveFile(params string[] lines)
    {
        Directory.CreateDirectory(DataPath);
        // Lines are KEY=VALUE, the form that SavedValue reads back.
        File.WriteAllLines(Path.Combine(DataPath, "UserProperty.data"), lines);
    }

    /// <summary>
    /// Matching on KEY= keeps Quest.90 from matching Quest.901. First throws when no line has the
    /// key.
    /// </summary>
    protected string SavedValue(string key) =>
        File.ReadAllLines(Path.Combine(DataPath, "UserProperty.data")).First(l => l.StartsWith(key + "=")).Substring(key.Length + 1);

    protected static void Frames(int count)
    {
        // Each frame advances 1/60 s, so 60 frames make one second of game time.
        for (int i = 0; i < count; i++) Engine.Frame(1f / 60f);
    }

    protected void Do(string command, string arg = "") => Program.Run(Scene, command, arg);

    protected void Click(string path)
    {
        Do("click", path);
        Frames(30);
    }

    protected void Back()
    {
        Do("key", "escape");
        Frames(30);
    }

    protected static bool Shown(string path) => TryFind(path) != null;

    static GameObject TryFind(string path)
    {
        try { return Program.Find(path); } catch (ArgumentException) { return null; }
    }

    protected static string TextAt(string path) => Program.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// Path of the popup instantiated under App. Its buttons are LButton, MButton and RButton.
    /// </summary>
    protected const string Popup = "App/PopupWindow(Clone)";

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
    }
}
