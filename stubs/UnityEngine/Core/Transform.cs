// Stand-in for UnityEngine.Transform (Unity engine): parent/children, local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        protected Transform()
        {
        }

        internal static Transform CreateInternal()
        {
            return new Transform();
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
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>
        /// worldPositionStays keeps the world position, rotation and scale; otherwise the local
        /// values are kept and read relative to the new parent.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            if (parent != null && (parent == this || parent.IsChildOf(this)))
            {
                Debug.LogError("Setting the parent of a transform which resides in a Prefab Asset is disabled to prevent data corruption, or the new parent is a child of this transform: " + name);
                return;
            }
            if ((object)parent != null && !parent.IsAlive)
            {
                parent = null;
            }
            GameObject go = m_GameObject;
            bool wasLive = go.IsLiveActive;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;

            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
                Lifecycle.SetSceneOfTree(go, parent.m_GameObject.m_Scene);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(
                    SafeDivide(worldScale.x, parentScale.x),
                    SafeDivide(worldScale.y, parentScale.y),
                    SafeDivide(worldScale.z, parentScale.z));
            }

            if (wasLive != go.IsLiveActive)
            {
                Lifecycle.Reconcile(go);
            }
        }

        private static float SafeDivide(float a, float b)
        {
            return Math.Abs(b) < 1e-12f ? a : a / b;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A direct child by name, or a path of names separated by '/'; inactive children count.
        /// </summary>
        public Transform Find(string n)
        {
            if (n == null)
            {
                throw new ArgumentNullException("Name cannot be null");
            }
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here. Unity instead reorders it among the scene's
            // root objects, so SetAsLastSibling on a root also does nothing in this stub.
            if (m_Parent == null)
            {
                return;
            }
            List<Transform> siblings = m_Parent.m_Children;
            siblings.Remove(this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > siblings.Count)
            {
                index = siblings.Count;
            }
            siblings.Insert(index, this);
        }

        public void SetAsLastSibling()
        {
            if (m_Parent != null)
            {
                SetSiblingIndex(m_Parent.m_Children.Count);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Walks the children by index, as Unity's enumerator does.
        /// </summary>
        private sealed class Enumerator : IEnumerator
        {
            private readonly Transform m_Outer;
            private int m_CurrentIndex = -1;

            internal Enumerator(Transform outer)
            {
                m_Outer = outer;
            }

            public object Current
            {
                get { return m_Outer.GetChild(m_CurrentIndex); }
            }

            public bool MoveNext()
            {
                m_CurrentIndex++;
                return m_CurrentIndex < m_Outer.childCount;
            }

            public void Reset()
            {
                m_CurrentIndex = -1;
            }
        }

        // ---- local values ----

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = Normalized(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        private static Quaternion Normalized(Quaternion q)
        {
            double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (n < 1e-12)
            {
                return Quaternion.identity;
            }
            return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
        }

        // ---- world values ----

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = Normalized(m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // This multiplies parent and local scale per axis and ignores rotation. Unity derives
            // lossyScale from the world matrix, so under a rotated, unevenly scaled parent the two
            // results can differ.
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        /// <summary>
        /// Local point to world: scale, rotate, translate, then the same through each parent.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            Vector3 unrotated = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(
                SafeDivide(unrotated.x, m_LocalScale.x),
                SafeDivide(unrotated.y, m_LocalScale.y),
                SafeDivide(unrotated.z, m_LocalScale.z));
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion eulerRot = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = m_LocalRotation * eulerRot;
            }
            else
            {
                rotation = eulerRot * rotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        }
    }
}
