// Stand-in for the Unity engine (not Unity): the transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        /// <summary>
        /// Unlike Unity, where localPosition and the other pose values are properties, this stub
        /// has public fields, so a line such as localPosition.x = 1 compiles here and changes the
        /// transform, while in Unity it is a compile error.
        /// </summary>
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [NonSerialized] Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Setting the parent keeps the world pose.</summary>
        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public void SetParent(Transform newParent)
        {
            var (p, r, s) = (position, rotation, lossyScale);
            Reparent(newParent);
            position = p;
            rotation = r;
            var ps = newParent == null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
        }

        internal void Reparent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        internal Transform root => parentTransform == null ? this : parentTransform.root;
        internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                var v = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                var s = parentTransform.lossyScale;
                localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        /// <summary>True for this transform itself and for any of its descendants.</summary>
        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parentTransform)
                if (ReferenceEquals(t, parent)) return true;
            return false;
        }
    }
}
