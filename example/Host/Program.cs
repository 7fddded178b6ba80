using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The host: what Unity does for the game and no more. It names the Resources folders and the
/// PlayerPrefs file, builds the bare objects of each level that loads, starts the game (AppMain on
/// a GameObject of the splash level), runs frames at 60 per second for the seconds asked, feeds the
/// engine's Input from a script, then quits.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        List<string> data = new List<string>();
        string prefs = "prefs.txt", input = null;
        float seconds = 30;
        bool fast = false;
        for (int i = 0; i < args.Length; i += 2)
        {
            if (args[i] == "--fast")
            {
                fast = true;
                i--;
                continue;
            }
            string value = i + 1 < args.Length ? args[i + 1] : string.Empty;
            switch (args[i])
            {
                case "--data": data.Add(value); break;
                case "--prefs": prefs = value; break;
                case "--input": input = value; break;
                case "--seconds": seconds = float.Parse(value, CultureInfo.InvariantCulture); break;
                case "--language": Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), value); break;
                case "--device":
                    Application.platform = RuntimePlatform.IPhonePlayer;
                    iPhoneSettings.generation = (iPhoneGeneration)Enum.Parse(typeof(iPhoneGeneration), value);
                    break;
                default:
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }
        if (data.Count == 0)
            data.Add(Path.Combine("src", "Resources"));
        Resources.Folders.Clear();
        Resources.Folders.AddRange(data);
        PlayerPrefs.FilePath = prefs;
        EngineHost.SceneBuilder = Scenes.Build;

        List<string[]> script = new List<string[]>();
        if (input != null)
            foreach (string line in File.ReadAllLines(input))
                if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
                    script.Add(line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
        script.Sort((a, b) => float.Parse(a[0], CultureInfo.InvariantCulture).CompareTo(float.Parse(b[0], CultureInfo.InvariantCulture)));

        EngineHost.LoadLevel("Login");
        new GameObject("AppMain").AddComponent<AppMain>();

        int next = 0;
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (int frame = 0; frame < seconds / FrameTime; frame++)
        {
            // Unity runs at the wall clock's pace; --fast runs the frames as quickly as it can.
            if (!fast && frame * FrameTime > clock.Elapsed.TotalSeconds)
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(frame * FrameTime - clock.Elapsed.TotalSeconds));
            while (next < script.Count && float.Parse(script[next][0], CultureInfo.InvariantCulture) <= Time.time + FrameTime / 2)
            {
                string control = script[next][1];
                float value = float.Parse(script[next][2], CultureInfo.InvariantCulture);
                if (control == "pause")
                    EngineHost.Pause(value != 0);
                else
                    Input.SetControl(control, value);
                next++;
            }
            EngineHost.Step(FrameTime);
        }
        EngineHost.Quit();
        return 0;
    }
}
