using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (singletons, the engine's world), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine world over the game's Resources folder, with player prefs in a new temp file and
/// the engine's output caught.
/// </summary>
static class TestWorld
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.slnx")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static StringWriter Reset(params string[] overlayFolders)
    {
        EngineHost.Reset();
        EngineHost.SceneBuilder = null;
        Resources.Folders.Clear();
        Resources.Folders.AddRange(overlayFolders);
        Resources.Folders.Add(Path.Combine(Root, "src", "Resources"));
        Resources.Reload();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        PlayerPrefs.Reload();
        Application.systemLanguage = SystemLanguage.English;
        foreach (Type type in new[] { typeof(SystemConfig), typeof(SceneManager), typeof(DriveManager), typeof(LocalUserInfo),
            typeof(FollowCamera), typeof(RankMaker) })
            ResetSingleton(type);
        StringWriter output = new StringWriter();
        Debug.Output = output;
        return output;
    }

    /// <summary>A folder holding one file at a Resources path, for a broken or changed config.</summary>
    public static string Overlay(string resourcePath, string text)
    {
        string dir = Path.Combine(Path.GetTempPath(), "res-" + Guid.NewGuid().ToString("N"));
        string file = Path.Combine(dir, resourcePath);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
        return dir;
    }

    /// <summary>Forgets a singleton's instance (a game run starts without one), so the next read makes a new one.</summary>
    static void ResetSingleton(Type type)
    {
        Type holder = type.BaseType.IsGenericType ? type.BaseType : type;
        holder.GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>Empties a private static collection of a game class, for a config read again.</summary>
    public static void ClearStatic(Type type, string field)
    {
        object value = type.GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.Static).GetValue(null);
        value.GetType().GetMethod("Clear").Invoke(value, null);
    }
}
