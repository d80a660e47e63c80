// Stand-in for UnityEngine.GameObject (Unity engine, not available here): components, activation
// (Awake and OnEnable when first active, OnDisable when deactivated), tags, layers and the finds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        internal bool keepOnLoad;
        string objTag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            Transform t = new Transform();
            t.owner = this;
            components.Add(t);
            if (live) EngineHost.Register(this);
            else isAsset = true;
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept as the layer here; Unity accepts only layers 0 to 31 and reports an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// The setter takes any string here; Unity throws when the tag is not defined in the Tag
        /// Manager.
        /// </summary>
        public string tag { get { return objTag; } set { objTag = value; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (Transform t = transform; t != null; t = t.parentT)
                    if (!t.owner.active) return false;
                return true;
            }
        }

        public bool CompareTag(string tag) { return objTag == tag; }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            List<GameObject> subtree = Subtree();
            List<bool> before = new List<bool>();
            foreach (GameObject g in subtree) before.Add(g.activeInHierarchy);
            active = value;
            for (int i = 0; i < subtree.Count; i++)
            {
                bool now = subtree[i].activeInHierarchy;
                if (before[i] && !now) EngineHost.Deactivated(subtree[i]);
            }
            for (int i = 0; i < subtree.Count; i++)
            {
                if (!before[i] && subtree[i].activeInHierarchy) EngineHost.Activated(subtree[i]);
            }
        }

        internal List<GameObject> Subtree()
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(transform, list);
            return list;
        }

        static void AddSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.owner);
            foreach (Transform c in t.children) AddSubtree(c, list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            EngineHost.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (GameObject g in Subtree())
                if (includeInactive || g.activeInHierarchy || g.isAsset) list.AddRange(g.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>
        /// This stub also searches inactive objects. Unity's overload without arguments returns
        /// only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                T c = t.owner.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        /// <summary>
        /// When no component has the method, nothing happens here; Unity's default options require
        /// a receiver and log an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) ((MonoBehaviour)c).CallByName(methodName, value);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineHost.LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (name.IndexOf('/') < 0 ? g.name == name : g.transform.Path().EndsWith(name.TrimStart('/'), StringComparison.Ordinal)) return g;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject g in EngineHost.LiveObjects())
                if (g.activeInHierarchy && g.objTag == tag) list.Add(g);
            return list.ToArray();
        }
    }
}
