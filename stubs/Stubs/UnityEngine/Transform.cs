// Stand-in for the Unity engine: Transform and RectTransform, the scene graph's nodes. Positions,
// rotations and scales compose through the parents; there is no layout engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Finds a descendant by a path of child names such as "obj_speak/txt_info".</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current.children.Find(child => child.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        List<Transform> Siblings => parentTransform != null ? parentTransform.children : Simulation.RootTransforms();

        public int GetSiblingIndex() => Siblings.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                return;
            }
            RemoveFromParent();
            parentTransform.children.Insert(Math.Clamp(index, 0, parentTransform.children.Count), this);
        }

        void RemoveFromParent() => parentTransform.children.Remove(this);

        /// <summary>Reparents keeping the world position, rotation and scale, as Unity does.</summary>
        public void SetParent(Transform p)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (parentTransform != null)
            {
                RemoveFromParent();
            }
            else
            {
                Simulation.roots.Remove(gameObject);
            }
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else
            {
                Simulation.roots.Add(gameObject);
            }
            rotation = worldRotation;
            Vector3 parentScale = p != null ? p.lossyScale : Vector3.one;
            localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x, localScaleValue.x),
                Divide(worldScale.y, parentScale.y, localScaleValue.y), Divide(worldScale.z, parentScale.z, localScaleValue.z));
            position = worldPosition;
        }

        public Vector3 position
        {
            get
            {
                Vector3 p = localPositionValue;
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                {
                    p = Vector3.Add(Quaternion.Rotate(t.localRotationValue, Vector3.Scale(t.localScaleValue, p)), t.localPositionValue);
                }
                return p;
            }
            set
            {
                List<Transform> ancestors = new List<Transform>();
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                {
                    ancestors.Insert(0, t);
                }
                Vector3 p = value;
                foreach (Transform t in ancestors)
                {
                    Vector3 q = Quaternion.Rotate(t.localRotationValue.Inverse(), p - t.localPositionValue);
                    p = new Vector3(Divide(q.x, t.localScaleValue.x, float.NaN), Divide(q.y, t.localScaleValue.y, float.NaN),
                        Divide(q.z, t.localScaleValue.z, float.NaN));
                }
                // Under a parent scaled to zero on an axis the local coordinate is left as it was.
                localPositionValue = new Vector3(float.IsNaN(p.x) ? localPositionValue.x : p.x,
                    float.IsNaN(p.y) ? localPositionValue.y : p.y, float.IsNaN(p.z) ? localPositionValue.z : p.z);
            }
        }

        internal Quaternion rotation
        {
            get
            {
                Quaternion r = localRotationValue;
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                {
                    r = Quaternion.Multiply(t.localRotationValue, r);
                }
                return r;
            }
            set
            {
                Quaternion parentRotation = parentTransform != null ? parentTransform.rotation : Quaternion.identity;
                localRotationValue = Quaternion.Multiply(parentRotation.Inverse(), value);
            }
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScaleValue;
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                {
                    s = Vector3.Scale(s, t.localScaleValue);
                }
                return s;
            }
        }

        /// <summary>Shown to a user: active in the hierarchy, and no zero scale on it or above it.</summary>
        internal bool visible
        {
            get
            {
                if (!gameObject.activeInHierarchy)
                {
                    return false;
                }
                for (Transform t = this; t != null; t = t.parentTransform)
                {
                    if (t.localScaleValue.x == 0 || t.localScaleValue.y == 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        static float Divide(float a, float b, float whenZero) => b == 0 ? whenZero : a / b;

        internal override Component CloneFor(GameObject owner)
        {
            Transform copy = (Transform)base.CloneFor(owner);
            copy.children = new List<Transform>();
            copy.parentTransform = null;
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        internal float width = 100;

        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }

        public Rect rect => new Rect(width);
    }

    public struct Rect
    {
        internal Rect(float width)
        {
            this.width = width;
        }

        public float width { get; }
    }
}
