// Stand-in for UnityEngine.Object (Unity engine, not available here): names, Instantiate (a copy of a
// GameObject with its children and components, references inside the copy pointing at the copies),
// Destroy at the end of the frame (then the object compares equal to null, as in Unity),
// DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        internal bool destroyed;
        string objName = string.Empty;

        public virtual string name { get { return objName; } set { objName = value ?? string.Empty; } }

        public int GetInstanceID() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && ReferenceEquals(o, null)) return false;
            return this == o;
        }
        public override int GetHashCode() { return id; }
        /// <summary>
        /// Only the short type name is used here, as in "Cube (GameObject)". Unity prints the full
        /// type name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>Assets other than GameObjects and components (materials, sprites...) copy by value.</summary>
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            copy.name = name + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            EngineHost.DestroyNow(obj);
        }

        /// <summary>
        /// Here a child object marks its whole root as kept. Unity applies DontDestroyOnLoad only
        /// to root GameObjects or components on them, and logs a warning for any other object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject owner = target as GameObject;
            if (owner == null && target is Component) owner = ((Component)target).gameObject;
            if (owner != null) owner.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineHost.FindAll(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in EngineHost.FindAll(typeof(T))) found.Add((T)o);
            return found.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(EngineHost.FindAll(type)).ToArray(); }
    }
}
