// Part of the Unity stand-in (not a Unity type): Instantiate's copy. As Unity's serialization does, it
// copies the public and [SerializeField] fields of each component: object references inside the copied
// hierarchy point at the copies, other references stay, and strings, arrays, lists and [Serializable]
// objects are copied by value (null ones come back empty, as Unity cannot store null there).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// A [Serializable] object reached at this depth comes back null without any message, and
        /// lists and arrays each count a level; Unity's serialization limit is 10 and it warns when
        /// it stops.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            Component comp = original as Component;
            if (comp != null) source = comp.gameObject;
            if (source == null) return original.CloneAsset();

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component[]> pairs = new List<Component[]>();
            GameObject copy = Copy(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (Component[] p in pairs) CopyFields(p[0], p[1], map);

            Transform t = copy.transform;
            if (position.HasValue)
            {
                t.localPos = position.Value;
                t.localRot = rotation.Value;
            }
            if (parent != null) t.SetParent(parent, position.HasValue || worldSpace);

            List<GameObject> subtree = copy.Subtree();
            foreach (GameObject g in subtree)
            {
                g.isAsset = false;
                EngineHost.Register(g);
            }
            foreach (GameObject g in subtree)
                foreach (Component c in g.components.ToArray())
                    if (!(c is Transform)) EngineHost.ComponentAdded(c);
            return comp != null ? (Object)map[comp] : copy;
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPos = source.transform.localPos;
            copy.transform.localRot = source.transform.localRot;
            copy.transform.localScl = source.transform.localScl;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = copy;
                copy.components.Add(n);
                map[c] = n;
                pairs.Add(new[] { c, n });
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = Copy(child.owner, map, pairs);
                cc.transform.parentT = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        /// <summary>The fields Unity would serialize on this type and its bases, down to Component.</summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (Serializable(f.FieldType)) list.Add(f);
                }
            }
            fieldCache[type] = list;
            return list;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
        }

        static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                Object o = v as Object;
                Object mapped;
                return o != null && map.TryGetValue(o, out mapped) ? mapped : v;
            }
            // A struct comes over field for field, so a list or array inside it is shared by
            // original and copy, and a reference inside it to the copied hierarchy still points at
            // the original; Unity's Instantiate gives the copy its own list and remaps the
            // reference.
            if (t.IsValueType || t == typeof(string) && v != null) return v;
            if (v == null) return depth < MaxDepth ? DefaultValue(t) : null;
            if (t.IsArray)
            {
                Array src = (Array)v;
                Type e = t.GetElementType();
                Array dst = Array.CreateInstance(e, src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), e, map, depth + 1), i);
                return dst;
            }
            if (t.IsGenericType)
            {
                IList src = (IList)v;
                Type e = t.GetGenericArguments()[0];
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in src) dst.Add(CopyValue(item, e, map, depth + 1));
                return dst;
            }
            if (depth >= MaxDepth) return null;
            // Copies the value's runtime type, so a derived instance stays derived; Unity's
            // serialization rebuilds it as the field's declared type and drops the derived fields.
            object copy = New(v.GetType());
            foreach (FieldInfo f in SerializedFields(v.GetType()))
                f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
            return copy;
        }

        /// <summary>What Unity's serialization stores for a null string, array, list or [Serializable] object.</summary>
        internal static object DefaultValue(Type t)
        {
            if (t == typeof(string)) return string.Empty;
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || !Serializable(t)) return null;
            return New(t);
        }

        static object New(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            return Activator.CreateInstance(t, true);
        }
    }
}
