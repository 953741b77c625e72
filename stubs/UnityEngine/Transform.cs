// Stand-in for the Unity engine (not Unity's code): positions and the parent/child tree.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Position, scale and place in the tree. There is no rotation.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent { get { return this.parentTransform; } }

        public int childCount { get { return this.children.Count; } }

        /// <summary>
        /// The world position: the parent's position plus the local position in the parent's
        /// scale.
        /// </summary>
        public Vector3 position
        {
            get { return this.parent == null ? this.localPosition : this.parent.TransformPoint(this.localPosition); }
            set { this.localPosition = this.parent == null ? value : this.parent.InverseTransformPoint(value); }
        }

        internal Vector3 lossyScale
        {
            get { return this.parent == null ? this.localScale : Vector3.Scale(this.parent.lossyScale, this.localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return this.position + Vector3.Scale(this.lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = this.lossyScale;
            Vector3 offset = point - this.position;
            return new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
        }

        public Transform GetChild(int index)
        {
            return this.children[index];
        }

        public int GetSiblingIndex()
        {
            return this.parent == null ? SceneHost.roots.IndexOf(this.gameObject) : this.parent.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (this.parent == null)
            {
                return;
            }
            List<Transform> siblings = this.parent.children;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        /// <summary>
        /// Keeps the world position. A null parent makes the object a root of the scene.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            this.SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = this.position;
            if (this.parent != null)
            {
                this.parent.children.Remove(this);
            }
            SceneHost.roots.Remove(this.gameObject);
            this.parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else if (!this.gameObject.isAsset)
            {
                SceneHost.roots.Add(this.gameObject);
            }
            if (worldPositionStays)
            {
                this.position = world;
            }
            SceneHost.UpdateActivation(this.gameObject);
        }
    }

    /// <summary>
    /// A transform with a size. The pivot is the centre and the anchored position is the local
    /// position.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return this.localPosition; }
            set { this.localPosition = new Vector3(value.x, value.y, this.localPosition.z); }
        }

        public Rect rect
        {
            get { return new Rect(-this.sizeDelta.x / 2f, -this.sizeDelta.y / 2f, this.sizeDelta.x, this.sizeDelta.y); }
        }
    }
}
