// Stand-in for the Unity engine (not Unity itself): the object world of a scene. GameObjects with
// names, tags, layers, an active flag and components; a Transform hierarchy; Instantiate, Destroy,
// Find and FindObjectsOfType. Each change of a GameObject's active state is printed as one line.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Instantiate, which also copies a Component's whole GameObject, this
    /// one-argument Instantiate casts straight to GameObject, so any other Object throws
    /// InvalidCastException.
    /// </summary>
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = string.Empty;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_Destroyed;
            bool bNull = (object)b == null || b.m_Destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original)
        {
            GameObject go = (GameObject)original;
            return go.Clone(go.transform.position, go.transform.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject go = original as GameObject;
            if (go != null)
                return go.Clone(position, rotation);
            return Instantiate(original);
        }

        public static void Destroy(Object obj)
        {
            if ((object)obj == null)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
                go.DestroyTree();
            else if (obj is Component)
                ((Component)obj).gameObject.RemoveComponent((Component)obj);
            // Unlike Unity, which finishes a Destroy only after the current frame's updates, this
            // stub tears the object down at once, so it compares equal to null immediately.
            obj.m_Destroyed = true;
        }

        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, so this is the same as Destroy.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Destroy(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
            if (go != null)
                go.transform.root.gameObject.m_KeepOnLoad = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            // Only components are searched, so asking for typeof(GameObject) gives an empty array
            // here, unlike Unity, which returns the active GameObjects.
            foreach (GameObject go in GameObject.s_Scene)
            {
                if (!go.active)
                    continue;
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> s_Scene = new List<GameObject>();
        internal List<Component> m_Components = new List<Component>();
        internal bool m_KeepOnLoad;
        internal bool m_IsPrefab;
        bool m_Active = true;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            m_Components.Add(new Transform { m_GameObject = this });
            s_Scene.Add(this);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }

        public bool active
        {
            get { return m_Active; }
            set
            {
                if (m_Active == value)
                    return;
                m_Active = value;
                // Unity logs nothing when an object is activated or deactivated; this stub prints
                // a line for each real change, except on prefabs and while the host builds a
                // scene.
                if (!m_IsPrefab && !EngineHost.s_Building)
                    Debug.Print(name + " active " + (value ? "true" : "false"));
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.m_Children)
                child.gameObject.SetActiveRecursively(state);
        }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !m_IsPrefab)
                mb.SendAwake();
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found) where T : Component
        {
            foreach (Component c in go.m_Components)
                if (c is T)
                    found.Add((T)c);
            foreach (Transform child in go.transform.m_Children)
                Collect(child.gameObject, found);
        }

        /// <summary>
        /// An active object by name, or by a path of names from a root object ("Colliders/Road").
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in s_Scene)
            {
                if (!go.active || go.transform.parent != null && parts.Length > 1)
                    continue;
                if (parts.Length == 1 && go.name == name)
                    return go;
                if (parts.Length > 1 && go.name == parts[0])
                {
                    Transform t = go.transform.FindChild(name.Substring(parts[0].Length + 1));
                    if (t != null && t.gameObject.active)
                        return t.gameObject;
                }
            }
            return null;
        }

        internal GameObject Clone(Vector3 position, Quaternion rotation)
        {
            GameObject copy = CloneTree(null);
            copy.name = name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.WakeTree();
            return copy;
        }

        GameObject CloneTree(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.layer = layer;
            copy.tag = tag;
            copy.m_Active = m_Active;
            Transform t = copy.transform;
            t.m_LocalPosition = transform.m_LocalPosition;
            t.m_LocalRotation = transform.m_LocalRotation;
            t.m_LocalScale = transform.m_LocalScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            for (int i = 1; i < m_Components.Count; i++)
            {
                // MemberwiseClone makes a shallow copy, so fields that point at objects inside the
                // original hierarchy still point there, unlike Unity, which remaps such references
                // to the new copies.
                Component c = m_Components[i].CloneComponent();
                c.m_GameObject = copy;
                copy.m_Components.Add(c);
            }
            foreach (Transform child in transform.m_Children)
                child.gameObject.CloneTree(t);
            return copy;
        }

        void WakeTree()
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour)
                    ((MonoBehaviour)c).SendAwake();
            foreach (Transform child in transform.m_Children)
                child.gameObject.WakeTree();
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.m_Children.ToArray())
                child.gameObject.DestroyTree();
            if (transform.m_Parent != null)
                transform.m_Parent.m_Children.Remove(transform);
            s_Scene.Remove(this);
            m_Destroyed = true;
            foreach (Component c in m_Components)
                c.m_Destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
        public AudioSource audio { get { return m_GameObject.audio; } }

        public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(); }

        internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

        /// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                if (m_Parent != null)
                    m_Parent.m_Children.Remove(this);
                m_Parent = value;
                if (m_Parent != null)
                    m_Parent.m_Children.Add(this);
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            // Only this transform's own local scale is applied, not the parents' scales, so points
            // under a scaled parent land elsewhere than in Unity.
            return position + rotation * Vector3.Scale(p, m_LocalScale);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(local.x / m_LocalScale.x, local.y / m_LocalScale.y, local.z / m_LocalScale.z);
        }

        /// <summary>Turns about an axis through a world point by angle degrees.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>Turns about a local axis by angle radians (the old Unity call).</summary>
        public void RotateAroundLocal(Vector3 axis, float angle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
        }

        public int GetChildCount() { return m_Children.Count; }
        public Transform GetChild(int index) { return m_Children[index]; }

        /// <summary>A child by name, or by a path of names below this one ("Bip root/Spine").</summary>
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_Children)
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        internal override Component CloneComponent() { throw new InvalidOperationException("a Transform is not cloned"); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        internal void SendAwake() { EngineHost.Send(this, "Awake"); }

        /// <summary>
        /// The coroutine is only queued with the host here, unlike Unity, which runs it at once up
        /// to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_Routine = routine, m_Owner = this };
            EngineHost.s_Coroutines.Add(c);
            return c;
        }

    }

    public class Coroutine
    {
        internal IEnumerator m_Routine;
        internal MonoBehaviour m_Owner;
        internal bool m_Begun;
    }
}
