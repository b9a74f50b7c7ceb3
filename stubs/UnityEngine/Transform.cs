// Stand-in for UnityEngine.Transform and RectTransform: parent and children, local and world position
// (translation and scale compose; rotation is kept but does not move children), anchored position and size.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set { localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            DetachFromParent();
            _parent = p;
            if (p != null)
                p.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                localScale = p == null ? worldScale : Divide(worldScale, p.lossyScale);
                rotation = worldRotation;
            }
            if (wasActive != gameObject.activeInHierarchy)
                Engine.ActivationChanged(gameObject, !wasActive);
        }

        internal void DetachFromParent()
        {
            if (_parent != null)
                _parent.children.Remove(this);
            _parent = null;
        }

        internal virtual void CopyLocal(Transform from)
        {
            localPosition = from.localPosition;
            localScale = from.localScale;
            localRotation = from.localRotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Always centred on the pivot, as for a pivot of (0.5, 0.5). For example, a sizeDelta of
        /// (200, 100) gives x -100, y -50, width 200 and height 100. In Unity the rect moves with
        /// the pivot, and its size equals sizeDelta only when the anchors coincide.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); }
        }

        internal override void CopyLocal(Transform from)
        {
            base.CopyLocal(from);
            if (from is RectTransform r)
                sizeDelta = r.sizeDelta;
        }
    }
}
