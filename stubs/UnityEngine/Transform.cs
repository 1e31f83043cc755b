// Stand-in for Unity's UnityEngine.Transform and RectTransform (not the engine): hierarchy and positions, no rotation in world math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition); }
            set { localPosition = parentT == null ? value : Div(value - parentT.position, parentT.lossyScale); }
        }

        /// <summary>
        /// Internal here; Unity exposes lossyScale publicly.
        /// </summary>
        internal Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT || go.destroyed) return;
            for (Transform t = p; t != null; t = t.parentT)
                if (t == this) return;
            Vector3 pos = position, scale = lossyScale;
            bool before = go.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            else Engine.roots.Remove(go);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (go.inScene) Engine.roots.Add(go);
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            Life.ActivityChanged(go, before);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public int GetSiblingIndex() { return parentT != null ? parentT.children.IndexOf(this) : Engine.roots.IndexOf(go); }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here; Unity reorders root objects within the scene.
            if (parentT == null) return;
            List<Transform> s = parentT.children;
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        // Anchors are not modelled: the pivot is the centre and the anchored position is the local one.
        public Vector2 offsetMin
        {
            get { return (Vector2)localPosition - sizeDelta * 0.5f; }
            set { Vector2 d = value - offsetMin; sizeDelta -= d; Move(d * 0.5f); }
        }

        public Vector2 offsetMax
        {
            get { return (Vector2)localPosition + sizeDelta * 0.5f; }
            set { Vector2 d = value - offsetMax; sizeDelta += d; Move(d * 0.5f); }
        }

        void Move(Vector2 d) { localPosition = new Vector3(localPosition.x + d.x, localPosition.y + d.y, localPosition.z); }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
