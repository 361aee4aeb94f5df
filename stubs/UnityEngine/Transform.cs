// Stand-in for the engine's transforms: a world position is the parent's plus the local one
// (no rotation; scale is kept but does not move children).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentInternal;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // The world position is the parent's plus localPosition, ignoring the parent's scale
            // and rotation, unlike Unity, where both change where a child lands.
            get { return parentInternal == null ? localPosition : parentInternal.position + localPosition; }
            set { localPosition = parentInternal == null ? value : value - parentInternal.position; }
        }

        /// <summary>The setter keeps the world position.</summary>
        public Transform parent
        {
            get { return parentInternal; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var world = position;
            bool was = gameObject.activeInHierarchy;
            parentInternal?.children.Remove(this);
            parentInternal = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            if (!gameObject.isAsset && !Engine.loading && was != gameObject.activeInHierarchy) Engine.Activated(gameObject, !was);
        }

        public Transform GetChild(int index) { return children[index]; }
        public int childCount { get { return children.Count; } }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        public Rect rect
        {
            // The rect here comes from sizeDelta and pivot alone, whereas Unity also takes the
            // anchors into account.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size);
        }

        internal void CopyFrom(RectTransform r)
        {
            sizeDelta = r.sizeDelta;
            pivot = r.pivot;
            offsetMin = r.offsetMin;
            offsetMax = r.offsetMax;
        }
    }
}
