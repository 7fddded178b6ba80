// Stand-in for the Unity engine (not Unity itself): time, log, resources, level loading, input,
// player prefs and immediate-mode GUI calls. Resources are files under the folder the host names;
// PlayerPrefs are kept in the file it names; level loading asks the host to build the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, LinuxPlayer = 13 }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public enum iPhoneGeneration { Unknown = 0, iPhone4 = 8, iPad2Gen = 10, iPhone4S = 11 }

    public static class iPhoneSettings
    {
        public static iPhoneGeneration generation = iPhoneGeneration.Unknown;
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Debug
    {
        /// <summary>Where every line of the stand-in's screen and speaker goes.</summary>
        public static TextWriter Output = Console.Out;

        internal static void Print(string line)
        {
            Output.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0,7:F2}] {1}", Time.time, line));
        }

        public static void Log(object message) { Print(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogWarning(object message) { Print("WARNING " + message); }
        public static void LogError(object message) { Print("ERROR " + message); }

        /// <summary>Pauses the editor only: nothing to do here.</summary>
        public static void Break() { }
    }

    public static class Resources
    {
        /// <summary>The Resources folders, searched in order as Unity merges them; the host sets them.</summary>
        public static List<string> Folders = new List<string>();
        static Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// <summary>
        /// A text file (.xml, .txt, .bytes) gives a TextAsset; a .prefab placeholder gives a blank
        /// GameObject with the children, clips and renderers its lines list; else null.
        /// </summary>
        public static Object Load(string path)
        {
            Object obj;
            if (s_Loaded.TryGetValue(path, out obj))
                return obj;
            string file = Path.GetFileName(path);
            foreach (string folder in Folders)
            {
                string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? string.Empty);
                if (!Directory.Exists(dir))
                    continue;
                foreach (string found in Directory.GetFiles(dir, file + ".*"))
                {
                    string ext = Path.GetExtension(found);
                    if (Path.GetFileNameWithoutExtension(found) != file)
                        continue;
                    if (ext == ".prefab")
                        obj = LoadPlaceholder(found, file);
                    else if (ext == ".xml" || ext == ".txt" || ext == ".bytes")
                        obj = new TextAsset { name = file, text = File.ReadAllText(found) };
                    if (obj != null)
                        return s_Loaded[path] = obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Lines: "child PATH" (an empty child), "clip NAME SECONDS" (an animation clip; the first
        /// is the default), "mesh PATH" (a mesh renderer; . is the root), "skin" (a skinned
        /// renderer on the root, its bones the children listed), "box X Y Z" (a box collider).
        /// </summary>
        static GameObject LoadPlaceholder(string file, string name)
        {
            GameObject root = new GameObject(name);
            List<Transform> bones = new List<Transform>();
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                int space = line.IndexOf(' ');
                string word = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
                if (word == "child")
                    bones.Add(MakePath(root.transform, rest));
                else if (word == "clip")
                {
                    Animation anim = root.animation ?? root.AddComponent<Animation>();
                    int cut = rest.LastIndexOf(' ');
                    anim.AddClip(new AnimationClip
                    {
                        name = rest.Substring(0, cut),
                        length = float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture)
                    });
                }
                else if (word == "mesh")
                    (rest == "." ? root.transform : MakePath(root.transform, rest)).gameObject.AddComponent<MeshRenderer>();
                else if (word == "skin")
                    root.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { name = name };
                else if (word == "box")
                {
                    string[] v = rest.Split(' ');
                    root.AddComponent<BoxCollider>().size = new Vector3(
                        float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture),
                        float.Parse(v[2], CultureInfo.InvariantCulture));
                }
            }
            SkinnedMeshRenderer skin = root.GetComponent<SkinnedMeshRenderer>();
            if (skin != null)
                skin.bones = bones.ToArray();
            MarkPrefab(root);
            return root;
        }

        static Transform MakePath(Transform root, string path)
        {
            Transform t = root;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.FindChild(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.parent = t;
                }
                t = next;
            }
            return t;
        }

        static void MarkPrefab(GameObject go)
        {
            go.m_IsPrefab = true;
            GameObject.s_Scene.Remove(go);
            foreach (Transform child in go.transform.m_Children)
                MarkPrefab(child.gameObject);
        }

        /// <summary>Forgets the loaded assets, so the next Load reads the files again.</summary>
        public static void Reload() { s_Loaded.Clear(); }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }
    }

    public class AsyncOperation
    {
        public bool isDone;
        internal string m_Level;
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>
        /// The level loads at the start of the next frame: every object not kept by
        /// DontDestroyOnLoad is removed, then the host builds the named scene.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation { m_Level = levelName };
            EngineHost.s_PendingLevels.Add(op);
            return op;
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>Controls are set by the host (from its input script) by name.</summary>
    public static class Input
    {
        static Dictionary<string, float> s_Now = new Dictionary<string, float>();
        static Dictionary<string, float> s_Before = new Dictionary<string, float>();

        public static void SetControl(string control, float value) { s_Now[control] = value; }

        internal static void EndFrame() { s_Before = new Dictionary<string, float>(s_Now); }

        internal static void Clear()
        {
            s_Now.Clear();
            s_Before.Clear();
        }

        static float Get(Dictionary<string, float> d, string control)
        {
            float v;
            return d.TryGetValue(control, out v) ? v : 0;
        }

        public static float GetAxis(string axisName) { return Get(s_Now, axisName); }
        public static bool GetButton(string buttonName) { return Get(s_Now, buttonName) != 0; }

        public static bool GetButtonDown(string buttonName)
        {
            return Get(s_Now, buttonName) != 0 && Get(s_Before, buttonName) == 0;
        }

        public static bool GetMouseButtonDown(int button) { return GetButtonDown("mouse" + button); }

        /// <summary>The "touch" control is the number of fingers down, each at the screen's middle.</summary>
        public static Touch[] touches
        {
            get
            {
                Touch[] t = new Touch[(int)Get(s_Now, "touch")];
                for (int i = 0; i < t.Length; i++)
                    t[i] = new Touch { position = new Vector2(480, 320) };
                return t;
            }
        }

    }

    public class PlayerPrefsException : Exception
    {
    }

    /// <summary>Kept as lines "key TAB type TAB value" in the file the host names.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath;
        static Dictionary<string, string[]> s_Values;

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string[]>();
                    if (FilePath != null && File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length == 3)
                                s_Values[p[0]] = new string[] { p[1], p[2] };
                        }
                }
                return s_Values;
            }
        }

        /// <summary>Forgets what was read, so the next call reads the file again.</summary>
        public static void Reload() { s_Values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        static string Get(string key, string type)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
        }

        public static int GetInt(string key)
        {
            string v = Get(key, "int");
            return v == null ? 0 : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key)
        {
            string v = Get(key, "float");
            return v == null ? 0 : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key) { return Get(key, "string") ?? string.Empty; }

        public static void SetInt(string key, int value) { Values[key] = new string[] { "int", value.ToString(CultureInfo.InvariantCulture) }; }
        public static void SetFloat(string key, float value) { Values[key] = new string[] { "float", value.ToString("R", CultureInfo.InvariantCulture) }; }
        public static void SetString(string key, string value) { Values[key] = new string[] { "string", value }; }

        public static void Save()
        {
            if (FilePath == null)
                return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string[]> kv in Values)
                lines.Add(kv.Key + "\t" + kv.Value[0] + "\t" + kv.Value[1]);
            File.WriteAllLines(FilePath, lines.ToArray());
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState active = new GUIStyleState();
    }

    /// <summary>Immediate-mode GUI draws nothing in the stand-in; the game's texts go through GUIText.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
    }
}
