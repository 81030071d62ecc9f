// Stand-in for Unity's Transform and RectTransform: a parent/child tree with local and world position,
// rotation and scale. A RectTransform adds anchoredPosition, sizeDelta and offsets (no layout engine:
// anchoredPosition is the local position).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField]
        internal Vector3 m_LocalPosition;
        [SerializeField]
        internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField]
        internal Vector3 m_LocalScale = new Vector3(1, 1, 1);
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentValue; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part && !child.destroyed)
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

        public void SetAsLastSibling()
        {
            List<Transform> list = parentValue != null ? parentValue.children : null;
            if (list != null)
            {
                list.Remove(this);
                list.Add(this);
            }
            else if (!go.isTemplate)
            {
                World.roots.Remove(go);
                World.roots.Add(go);
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool was = go.activeInHierarchy;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            else
            {
                World.roots.Remove(go);
            }
            parentValue = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else if (!go.isTemplate)
            {
                World.roots.Add(go);
            }
            // Only world position and rotation are kept, and the local scale is left as it was,
            // unlike Unity, which also changes the local scale so the world scale stays the same.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            if (!go.isTemplate && was != go.activeInHierarchy)
            {
                World.Propagate(go, !was);
            }
        }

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

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? m_LocalRotation : Quaternion.Mul(parentValue.rotation, m_LocalRotation); }
            set { m_LocalRotation = parentValue == null ? value : Quaternion.Mul(parentValue.rotation.Inverse(), value); }
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = parentValue == null ? new Vector3(1, 1, 1) : parentValue.lossyScale;
                return new Vector3(s.x * m_LocalScale.x, s.y * m_LocalScale.y, s.z * m_LocalScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (parentValue == null)
                {
                    return m_LocalPosition;
                }
                Vector3 s = parentValue.lossyScale;
                Vector3 scaled = new Vector3(m_LocalPosition.x * s.x, m_LocalPosition.y * s.y, m_LocalPosition.z * s.z);
                return parentValue.position + parentValue.rotation * scaled;
            }
            set
            {
                if (parentValue == null)
                {
                    m_LocalPosition = value;
                    return;
                }
                Vector3 s = parentValue.lossyScale;
                Vector3 local = parentValue.rotation.Inverse() * (value - parentValue.position);
                m_LocalPosition = new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
            }
        }

        static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set
            {
                Vector3 to = value.normalized;
                Vector3 axis = Vector3.Cross(Vector3.up, to);
                double degrees = System.Math.Atan2(axis.magnitude, to.y) * 180 / System.Math.PI;
                rotation = Quaternion.Axis(axis.magnitude < 1e-6f ? Vector3.forward : axis.normalized, (float)degrees);
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField]
        Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField]
        Vector2 m_OffsetMin;
        [SerializeField]
        Vector2 m_OffsetMax;

        public Vector2 anchoredPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>
        /// offsetMin and offsetMax are plain stored values that neither read nor change sizeDelta
        /// or anchoredPosition, unlike Unity, where they are derived from those and setting them
        /// writes back to them.
        /// </summary>
        public Vector2 offsetMin
        {
            get { return m_OffsetMin; }
            set { m_OffsetMin = value; }
        }

        public Vector2 offsetMax
        {
            get { return m_OffsetMax; }
            set { m_OffsetMax = value; }
        }
    }
}
