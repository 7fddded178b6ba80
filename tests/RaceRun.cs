using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A game started as the host starts it (the splash level, then AppMain), in a fresh world.
/// </summary>
static class RaceRun
{
    public static string Example(string path) { return Path.Combine(TestWorld.Root, "example", path); }

    public static StringWriter Start(string settings, string prefs, SystemLanguage language = SystemLanguage.English,
        params string[] overlays)
    {
        string[] folders = new string[overlays.Length + 1];
        overlays.CopyTo(folders, 0);
        folders[overlays.Length] = Example("Settings/" + settings);
        StringWriter log = TestWorld.Reset(folders);
        if (prefs != null)
            File.WriteAllText(PlayerPrefs.FilePath, prefs);
        Application.systemLanguage = language;
        EngineHost.SceneBuilder = Scenes.Build;
        EngineHost.LoadLevel("Login");
        new GameObject("AppMain").AddComponent<AppMain>();
        return log;
    }

    /// <summary>Runs frames of 1/60 s until the condition holds; false if it did not within the time.</summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            if (condition())
                return true;
            EngineHost.Step(1f / 60f);
        }
        return condition();
    }

    public static void Run(float seconds) { Until(() => false, seconds); }

    public static RaceModeBase Mode { get { return RaceModeFactory.CurrentRaceMode as RaceModeBase; } }

    public static Car Hero { get { return TSingleton<CarManager>.Instance.GetHeroCar(); } }

    /// <summary>Starts a race (the intro skipped) and runs it until the cars are released.</summary>
    public static StringWriter Racing(string settings, string prefs, params string[] overlays)
    {
        StringWriter log = Start(settings, prefs, SystemLanguage.English, overlays);
        Run(0.1f);
        Input.SetControl("Skip", 1);
        Until(() => Mode != null && Mode.m_currentRaceState == ERaceState.START_TIME_COUNT_STATE, 2);
        Input.SetControl("Skip", 0);
        Until(() => Mode.m_currentRaceState == ERaceState.START_RACE_STATE, 8);
        return log;
    }

    public static readonly string Profile = File.ReadAllText(Example("profile.txt"));
}
