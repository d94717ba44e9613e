// Part of the plain stand-in for the Unity engine: Transform (hierarchy and placement) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized]
        internal Transform m_Parent;
        [NonSerialized]
        internal List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => m_LocalRotation.eulerAngles;
            set => m_LocalRotation = Quaternion.Euler(value);
        }

        // The parents' scales multiplied (exact without rotated, non-uniformly scaled parents).
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 point)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                point = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, point) + t.m_LocalPosition;
            }
            return point;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (m_Parent != null)
            {
                point = m_Parent.InverseTransformPoint(point);
            }
            point = Quaternion.Inverse(m_LocalRotation) * (point - m_LocalPosition);
            return new Vector3(Div(point.x, m_LocalScale.x), Div(point.y, m_LocalScale.y), Div(point.z, m_LocalScale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        // Moves along the object's own axes.
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => m_Children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException, where Unity throws
        /// its own exception for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // Moving under an inactive parent runs OnDisable; under an active one, Awake/OnEnable as needed.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            SetParentInternal(parent, worldPositionStays);
            gameObject.Refresh(was);
        }

        internal void SetParentInternal(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent)
            {
                return;
            }
            Vector3 p = position;
            Quaternion r = rotation;
            Vector3 s = lossyScale;
            Detach();
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
                foreach (GameObject g in gameObject.Subtree())
                {
                    g.m_Persistent = parent.gameObject.m_Persistent;
                }
            }
            else if (!root.gameObject.m_IsAsset)
            {
                UnityHost.s_Roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
        }

        internal void Detach()
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent = null;
            }
            else
            {
                UnityHost.s_Roots.Remove(gameObject);
            }
        }

        // A direct child by name, or a path of names "a/b/c"; inactive children count.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_Children.Find(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        /// <summary>
        /// The loop walks a copy of the children, so reparenting children inside a foreach skips
        /// none, unlike Unity, whose enumeration reads the live child list.
        /// </summary>
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        // AddComponent<RectTransform> on an object with a plain Transform swaps it, keeping its place.
        internal Transform Replace(Type type)
        {
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = gameObject;
            t.m_Parent = m_Parent;
            t.m_Children = m_Children;
            t.m_LocalPosition = m_LocalPosition;
            t.m_LocalRotation = m_LocalRotation;
            t.m_LocalScale = m_LocalScale;
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
            }
            foreach (Transform child in m_Children)
            {
                child.m_Parent = t;
            }
            m_Destroyed = true;
            return t;
        }
    }

    // A UI transform: anchoredPosition is the local position (centred anchors and pivot), rect is sizeDelta
    // around the pivot.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
