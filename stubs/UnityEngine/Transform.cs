// Stand-in for the Unity engine's Transform and RectTransform. Every object's transform is a
// RectTransform: anchoredPosition is the local x, y, and the world position follows the parents'
// position and scale (rotation is kept but does not move children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        [SerializeField] internal Vector3 m_LocalEulerAngles;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalEulerAngles; set => m_LocalEulerAngles = value; }
        /// <summary>
        /// Kept apart from localEulerAngles, so setting one leaves the other as it was, whereas in
        /// Unity rotation is the world rotation and stays in step with localEulerAngles and the
        /// parents.
        /// </summary>
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 lossyScale
        {
            get
            {
                var s = m_LocalScale;
                if (parentTransform == null) return s;
                var p = parentTransform.lossyScale;
                return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return m_LocalPosition;
                var s = parentTransform.lossyScale;
                var l = m_LocalPosition;
                return parentTransform.position + new Vector3(l.x * s.x, l.y * s.y, l.z * s.z);
            }
            set
            {
                if (parentTransform == null) { m_LocalPosition = value; return; }
                var s = parentTransform.lossyScale;
                var d = value - parentTransform.position;
                m_LocalPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        /// <summary>
        /// Only adds to localEulerAngles and leaves rotation unchanged, unlike Unity, where Rotate
        /// also turns rotation.
        /// </summary>
        public void Rotate(Vector3 eulers) => m_LocalEulerAngles += eulers;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform) return;
            bool was = gameObject.activeInHierarchy, scene = gameObject.InScene;
            var world = position;
            var scale = lossyScale;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else EngineLoop.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else if (gameObject.inScene = scene) EngineLoop.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = world;
                var p = newParent == null ? Vector3.one : newParent.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, p.x), Div(scale.y, p.y), Div(scale.z, p.z));
            }
            bool now = gameObject.activeInHierarchy;
            if (!was && now) gameObject.Activate();
            else if (was && !now) gameObject.Deactivate();
        }

        internal void Detach()
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else EngineLoop.roots.Remove(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }

        public Vector3 anchoredPosition3D { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>Centred on the pivot.</summary>
        public Rect rect => new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);
    }
}
