// Stand-in for Unity's Transform and RectTransform, written for this project; not the engine.
// Positions simply add up along the parents; rotation and scale do not affect them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 eulerAngles => new Vector3(rotation.x, rotation.y, rotation.z);

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform root => parent == null ? this : parent.root;

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            else
            {
                World.RemoveRoot(gameObject);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                World.AddRoot(gameObject);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            bool now = gameObject.activeInHierarchy;
            if (!was && now)
            {
                World.Activate(gameObject);
            }
            else if (was && !now)
            {
                World.Deactivate(gameObject);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        private Vector2 size = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        public Rect rect => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float value)
        {
            size = axis == Axis.Horizontal ? new Vector2(value, size.y) : new Vector2(size.x, value);
        }
    }
}
