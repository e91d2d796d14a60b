// Engine stand-in: plain replacement for the Unity engine's Transform (hierarchy, world/local placement) so the client's scripts run without the engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // Position, rotation and scale of a GameObject within its parent chain.
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionField = Vector3.zero;
        private Quaternion localRotationField = Quaternion.identity;
        private Vector3 localScaleField = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }

        public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value; } }

        public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }

        // Setting keeps the world position and rotation, as the engine does.
        public Transform parent
        {
            get { return parentField; }
            set
            {
                var newParent = IsAlive(value) ? value : null;
                if (ReferenceEquals(newParent, parentField)) return;
                for (var a = newParent; !(a is null); a = a.parentField)
                {
                    if (ReferenceEquals(a, this))
                    {
                        Debug.LogError("Cannot make " + name + " a child of its own descendant.");
                        return;
                    }
                }
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Engine.ChangeActive(gameObject, () =>
                {
                    parentField?.children.Remove(this);
                    parentField = newParent;
                    newParent?.children.Add(this);
                });
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Enumerates a copy of the child list taken when enumeration starts, so reparenting
        /// children during a foreach does not change the loop; Unity's own enumerator reads the
        /// live children by index, so there a child moved away mid-loop shifts the ones after it.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // '/'-separated child names relative to this transform; null when missing.
        public Transform Find(string path)
        {
            if (path == null) return null;
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var child in current.children)
                {
                    if (child.name == part) { next = child; break; }
                }
                if (next is null) return null;
                current = next;
            }
            return current;
        }

        public Transform FindChild(string path) { return Find(path); }

        public Vector3 position
        {
            get { return parentField is null ? localPositionField : parentField.LocalToWorld(localPositionField); }
            set { localPositionField = parentField is null ? value : parentField.WorldToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return parentField is null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentField is null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); }
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        // A point in this transform's local space, in world space.
        internal Vector3 LocalToWorld(Vector3 p)
        {
            var v = localPositionField + localRotationField * Vector3.Scale(localScaleField, p);
            return parentField is null ? v : parentField.LocalToWorld(v);
        }

        internal Vector3 WorldToLocal(Vector3 p)
        {
            var q = parentField is null ? p : parentField.WorldToLocal(p);
            var v = Quaternion.Inverse(localRotationField) * (q - localPositionField);
            return new Vector3(Div(v.x, localScaleField.x), Div(v.y, localScaleField.y), Div(v.z, localScaleField.z));
        }

        private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
    }
}
