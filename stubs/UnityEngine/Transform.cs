// Stand-in for the Unity engine: the transform hierarchy. A child's world position is its parent's plus its own.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only World exists here; Unity also has Self.
    /// </summary>
    public enum Space
    {
        World
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Vector3 rightAxis = Vector3.right, upAxis = Vector3.up, forwardAxis = Vector3.forward;

        public Vector3 right { get { return rightAxis; } }
        public Vector3 up { get { return upAxis; } }
        public Vector3 forward { get { return forwardAxis; } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // Parent scale and rotation do not change this sum, unlike Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        /// <summary>
        /// Internal here, while Unity's lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            // Only the world position is kept; Unity also keeps world rotation and scale.
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(child => child.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Turn(Vector3.forward, eulers.z);
            Turn(Vector3.right, eulers.x);
            Turn(Vector3.up, eulers.y);
        }

        void Turn(Vector3 axis, float degrees)
        {
            rightAxis = Rotated(rightAxis, axis, degrees);
            upAxis = Rotated(upAxis, axis, degrees);
            forwardAxis = Rotated(forwardAxis, axis, degrees);
        }

        static Vector3 Rotated(Vector3 v, Vector3 axis, float degrees)
        {
            float a = degrees * (float)Math.PI / 180f, cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            Vector3 cross = new Vector3(axis.y * v.z - axis.z * v.y, axis.z * v.x - axis.x * v.z, axis.x * v.y - axis.y * v.x);
            float dot = axis.x * v.x + axis.y * v.y + axis.z * v.z;
            return v * cos + cross * sin + axis * (dot * (1 - cos));
        }

        internal void CopyPose(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            rightAxis = other.rightAxis;
            upAxis = other.upAxis;
            forwardAxis = other.forwardAxis;
        }
    }
}
