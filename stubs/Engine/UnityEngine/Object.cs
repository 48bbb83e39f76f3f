// Stand-in for UnityEngine.Object, GameObject, Component and Behaviour: the scene's objects, their
// components and active flags, with the lifecycle messages (Awake, OnEnable, OnDisable, OnDestroy)
// sent as Unity sends them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        internal bool m_destroyed;
        string m_name;

        public virtual string name { get => m_name; set => m_name = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : (o == null && !this);
        public override int GetHashCode() => m_id;
        /// <summary>
        /// Unity's ToString puts the object's type in parentheses after the name; this stub returns
        /// the name alone.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj) EngineLoop.ScheduleDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (obj) EngineLoop.DestroyNow(obj);
        }

        internal virtual void OnDestroyed() { m_destroyed = true; }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Cloner.Clone(original, parent, true, (position, rotation));

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (typeof(T) == typeof(GameObject)) return go as T;
                Component c = go.GetComponent(typeof(T));
                if (c) return c as T;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        /// <summary>Set on prefabs built for Resources: they stay out of the scene.</summary>
        internal bool m_isAsset;
        readonly Transform m_transform;

        /// <summary>
        /// Unity rejects a layer outside 0 to 31; this plain field takes any int.
        /// </summary>
        public int layer;
        /// <summary>
        /// Unity throws when a tag that is not defined is assigned, and reports one passed to
        /// CompareTag; this stub takes any string and CompareTag compares text only.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, EngineLoop.s_buildingAsset) { }
        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            m_isAsset = asAsset;
            m_transform = new Transform();
            m_transform.Attach(this);
            m_components.Add(m_transform);
            if (!asAsset) EngineLoop.AddRoot(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf || m_isAsset) return false;
                Transform p = m_transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            EngineLoop.ActiveStateChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            // Unity refuses a second Transform or a duplicate of a component marked
            // DisallowMultipleComponent; this stub adds whatever type it is given.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            m_components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }

        /// <summary>An active object by name, or by a path of names from a root ("UI/Shop/Button").</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in EngineLoop.Roots())
            {
                GameObject found = parts.Length == 1 ? FindByName(root, parts[0]) : FindByPath(root, parts, 0);
                if (found != null) return found;
            }
            return null;
        }
        static GameObject FindByName(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.transform.m_children)
            {
                GameObject f = FindByName(child.gameObject, name);
                if (f != null) return f;
            }
            return null;
        }
        static GameObject FindByPath(GameObject go, string[] parts, int i)
        {
            if (!go.activeInHierarchy || go.name != parts[i]) return null;
            if (i == parts.Length - 1) return go;
            foreach (Transform child in go.transform.m_children)
            {
                GameObject f = FindByPath(child.gameObject, parts, i + 1);
                if (f != null) return f;
            }
            return null;
        }

        /// <summary>Calls the method on every component of this object that has it (0 or 1 parameter).</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // Unity sends no messages to inactive objects; this stub calls the receivers whether
            // or not the object is active in the hierarchy.
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c.m_destroyed) continue;
                MethodInfo m = EngineLoop.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                m.Invoke(c, ps.Length == 0 ? null : new[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver on {name}");
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        internal override void OnDestroyed()
        {
            base.OnDestroyed();
            foreach (Component c in m_components) c.OnDestroyed();
        }
    }

    public class Component : Object
    {
        GameObject m_gameObject;
        internal void Attach(GameObject go) { m_gameObject = go; }

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;
        public override string name { get => m_gameObject?.name; set { if (m_gameObject != null) m_gameObject.name = value; } }
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => m_enabled && gameObject != null && gameObject.activeInHierarchy && !m_destroyed;
    }
}
