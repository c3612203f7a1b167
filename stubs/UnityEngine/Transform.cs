// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy (parent, ordered children, Find by name or
// path, sibling order) and the position/rotation/scale, plus the rectangle members of UI objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        internal virtual void CopyLocalState(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            // An index out of range throws ArgumentOutOfRangeException from the list here, whereas
            // Unity throws a UnityException saying the child is out of bounds.
            return m_Children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent) return;
            for (var p = parent; p != null; p = p.m_Parent)
                if (p == this) throw new InvalidOperationException("A transform can't be its own ancestor.");
            var go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 position = this.position, scale = lossyScale;
            Quaternion rotation = this.rotation;
            Detach();
            if (parent != null) AttachTo(parent);
            else Engine.Roots.Add(this);
            if (worldPositionStays)
            {
                this.rotation = rotation;
                this.position = position;
                var parentScale = m_Parent != null ? m_Parent.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
            }
            if (go.m_Suspended) return;
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive) go.ActivateHierarchy();
            else if (!isActive && wasActive) go.DeactivateHierarchy();
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        internal void AttachTo(Transform parent)
        {
            if (m_Parent == null) Engine.Roots.Remove(this);
            m_Parent = parent;
            parent.m_Children.Add(this);
        }

        internal void Detach()
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else Engine.Roots.Remove(this);
            m_Parent = null;
        }

        private List<Transform> Siblings
        {
            get { return m_Parent != null ? m_Parent.m_Children : Engine.Roots; }
        }

        public void SetSiblingIndex(int index)
        {
            var siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        // A direct child's name, or a path of names "a/b/c" below this transform.
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var child in t.m_Children)
                    if (child.gameObject.name == part) { next = child; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
                yield return m_Children[i];
        }

        // ---- position, rotation, scale ----

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// <summary>
        /// The local rotation is reachable only as Euler angles in this stub; Unity also offers it
        /// as a Quaternion through localRotation.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Private in this stub, whereas Unity exposes lossyScale as a public read-only property.
        /// </summary>
        private Vector3 lossyScale
        {
            get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; }
        }

        /// <summary>
        /// Private here, while TransformPoint and InverseTransformPoint are public methods of
        /// Unity's Transform.
        /// </summary>
        private Vector3 TransformPoint(Vector3 point)
        {
            return rotation * Vector3.Scale(lossyScale, point) + position;
        }

        private Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }
    }

    // A Transform with a rectangle: anchors and pivot in the parent's rectangle, size and position offsets.
    public class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        internal override void CopyLocalState(Transform other)
        {
            base.CopyLocalState(other);
            var rt = other as RectTransform;
            if (rt == null) return;
            m_AnchorMin = rt.m_AnchorMin;
            m_AnchorMax = rt.m_AnchorMax;
            m_Pivot = rt.m_Pivot;
            m_SizeDelta = rt.m_SizeDelta;
        }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        // The parent's rectangle (the screen for a top-level object).
        private Rect ParentRect
        {
            get
            {
                var p = m_Parent as RectTransform;
                if (p != null) return p.rect;
                return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
            }
        }

        public Rect rect
        {
            get
            {
                var parentSize = ParentRect.size;
                var size = new Vector2(
                    m_SizeDelta.x + parentSize.x * (m_AnchorMax.x - m_AnchorMin.x),
                    m_SizeDelta.y + parentSize.y * (m_AnchorMax.y - m_AnchorMin.y));
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        // The point in the parent where the anchors put the pivot when anchoredPosition is zero.
        private Vector2 AnchorReference
        {
            get
            {
                var p = ParentRect;
                var min = new Vector2(p.x + p.width * m_AnchorMin.x, p.y + p.height * m_AnchorMin.y);
                var max = new Vector2(p.x + p.width * m_AnchorMax.x, p.y + p.height * m_AnchorMax.y);
                return new Vector2(min.x + (max.x - min.x) * m_Pivot.x, min.y + (max.y - min.y) * m_Pivot.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                var reference = AnchorReference;
                var local = localPosition;
                return new Vector2(local.x - reference.x, local.y - reference.y);
            }
            set
            {
                var reference = AnchorReference;
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z);
            }
        }
    }
}
