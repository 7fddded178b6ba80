// Stand-in for the Unity engine (not Unity itself): the components the game uses. Nothing is
// drawn; a GUIText prints each change of its text, an AudioSource each sound played or stopped,
// an Animation each clip it starts, one line each. Physics is not simulated: a Rigidbody holds its
// values, and colliders are boxes that only serve trigger checks (see EngineHost).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2 }
    public enum QueueMode { PlayNow = 2 }
    public enum CameraClearFlags { Nothing = 4 }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;
    }

    /// <summary>A box of size around center, in the object's position (rotation is not applied).</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Bounds bounds
        {
            get { return new Bounds(transform.position + center, Vector3.Scale(size, transform.localScale)); }
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
    }

    public class Camera : Behaviour
    {
        public float depth;
        public float aspect = 1.5f;
        public float orthographicSize = 5;
        public Rect rect;
        public Rect pixelRect;
        public Color backgroundColor;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
    }

    public class Mesh : Object
    {
    }

    public class Shader : Object
    {
        /// <summary>No shaders are built into the stand-in.</summary>
        public static Shader Find(string name) { return null; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        public Shader shader;
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }

        public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public class AnimationState
    {
        public string name;
        public WrapMode wrapMode;
        public float speed = 1;
        public float time;
        public float length;
    }

    /// <summary>Clips by name; playing one prints a line. Clip time is not advanced.</summary>
    public class Animation : Behaviour
    {
        List<AnimationState> m_States = new List<AnimationState>();
        public AnimationClip clip;

        internal void AddClip(AnimationClip c)
        {
            if (clip == null)
                clip = c;
            m_States.Add(new AnimationState { name = c.name, length = c.length });
        }

        public AnimationState this[string name]
        {
            get { return m_States.Find(s => s.name == name); }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s == null ? null : new AnimationClip { name = s.name, length = s.length };
        }

        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null)
                return false;
            string path = gameObject.name;
            for (Transform t = transform.parent; t != null; t = t.parent)
                path = t.name + "/" + path;
            Debug.Print(path + " animation " + name);
            return true;
        }

        public void CrossFade(string name, float fadeLength) { Play(name); }

        public void CrossFadeQueued(string name, float fadeLength, QueueMode queue) { Play(name); }

        public void Stop(string name)
        {
        }

        internal override Component CloneComponent()
        {
            Animation copy = new Animation();
            foreach (AnimationState s in m_States)
                copy.AddClip(new AnimationClip { name = s.name, length = s.length });
            return copy;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>A speaker: Play and Stop print a line with the clip's name (or the object's).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying;

        string SoundName { get { return clip != null ? clip.name : gameObject.name; } }

        public void Play()
        {
            isPlaying = true;
            Debug.Print("sound play " + SoundName + (loop ? " (loop)" : string.Empty));
        }

        public void Stop()
        {
            if (!isPlaying)
                return;
            isPlaying = false;
            Debug.Print("sound stop " + SoundName);
        }
    }

    /// <summary>A text on the screen: each change of its text prints a line.</summary>
    public class GUIText : Behaviour
    {
        string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value)
                    return;
                m_Text = value;
                Debug.Print("text " + gameObject.name + ": " + value);
            }
        }
    }
}
