// Stand-in for UnityEngine.Transform (Unity engine, not available here): the hierarchy and the
// position, rotation and scale of an object, local to its parent.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform parentField;
        Vector3 posField;
        Quaternion rotField = Quaternion.identity;
        Vector3 sclField = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Counts every change to any transform, so that world-space shapes can be reused until one moves.</summary>
        internal static int Version;

        internal Transform parentT { get { return parentField; } set { parentField = value; Version++; } }
        internal Vector3 localPos { get { return posField; } set { posField = value; Version++; } }
        internal Quaternion localRot { get { return rotField; } set { rotField = value; Version++; } }
        internal Vector3 localScl { get { return sclField; } set { sclField = value; Version++; } }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT != null) t = t.parentT;
                return t;
            }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            List<GameObject> subtree = owner.Subtree();
            List<bool> before = new List<bool>();
            foreach (GameObject g in subtree) before.Add(g.activeInHierarchy);
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            // A child of a prefab is part of the prefab.
            if (p != null && p.owner.isAsset && !owner.isAsset) EngineHost.Asset(owner);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            for (int i = 0; i < subtree.Count; i++)
            {
                bool now = subtree[i].activeInHierarchy;
                if (before[i] && !now) EngineHost.Deactivated(subtree[i]);
                else if (!before[i] && now) EngineHost.Activated(subtree[i]);
            }
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            // Unity derives the lossy scale from the world matrix, but this multiplies the scales
            // axis by axis and ignores rotation, so a rotated parent with a non-uniform scale
            // gives other values.
            get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        /// <summary>
        /// The point is scaled by this lossyScale, then rotated, then moved, so it matches Unity's
        /// matrix transform only when no ancestor combines rotation with non-uniform scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRot = localRot * q;
            else rotation = q * rotation;
        }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.owner.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentT)
                if (t == p) return true;
            return false;
        }

        internal string Path() { return parentT == null ? owner.name : parentT.Path() + "/" + owner.name; }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }
}
