// Stand-in for the game engine's Transform and RectTransform: a parent/child tree with local
// position, rotation and scale; world values are composed through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Read-only here, whereas in Unity parent can also be assigned, which acts like SetParent
        /// and keeps the world position, rotation and scale.
        /// </summary>
        public Transform parent => parentValue;

        public Transform root => parentValue == null ? this : parentValue.root;

        /// <summary>
        /// World rotation can only be read here, whereas Unity also lets it be set.
        /// </summary>
        public Quaternion rotation => parentValue == null ? localRotation : parentValue.rotation * localRotation;

        public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);

        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        // As in the engine, the world position, rotation and scale stay.
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            position = pos;
            localRotation = newParent == null ? rot : Quaternion.Inverse(newParent.rotation) * rot;
            Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            parentValue = old.parentValue;
            if (parentValue != null)
                parentValue.children[parentValue.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform child in children)
                child.parentValue = this;
        }
    }

    // Anchors sit at the parent's centre, so anchoredPosition is the local position in the plane.
    public class RectTransform : Transform
    {
        Vector2 size = new Vector2(100, 100);

        // A change of size sends OnRectTransformDimensionsChange to the object's enabled behaviours.
        public Vector2 sizeDelta
        {
            get => size;
            set
            {
                if (size == value)
                    return;
                size = value;
                foreach (Component c in gameObject.components.ToArray())
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled)
                        mb.Send("OnRectTransformDimensionsChange");
            }
        }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
