// Stand-in for the Unity engine, written for this project: the transform hierarchy.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition = Vector3.zero;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;
        internal bool mDontDestroy;
        internal bool mIsAssetRoot;

        internal bool IsAsset => root.mIsAssetRoot;

        internal Transform SwapToRect()
        {
            var rt = new RectTransform { mGameObject = mGameObject, mParent = mParent, mLocalPosition = mLocalPosition, mLocalRotation = mLocalRotation, mLocalScale = mLocalScale, mDontDestroy = mDontDestroy, mIsAssetRoot = mIsAssetRoot };
            rt.mChildren.AddRange(mChildren);
            foreach (var c in mChildren) c.mParent = rt;
            if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(this)] = rt;
            mGameObject.mComponents[0] = rt;
            return rt;
        }

        public Transform parent => mParent;
        public Transform root => mParent == null ? this : mParent.root;
        public int childCount => mChildren.Count;
        public Transform GetChild(int index) => mChildren[index];
        public IEnumerator GetEnumerator() => mChildren.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == mParent) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            mParent?.mChildren.Remove(this);
            mParent = p;
            p?.mChildren.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool now = gameObject.activeInHierarchy;
            if (!was && now) World.Activate(gameObject);
            else if (was && !now) World.Deactivate(gameObject);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 localPosition { get => mLocalPosition; set => mLocalPosition = value; }
        public Quaternion localRotation { get => mLocalRotation; set => mLocalRotation = value; }
        public Vector3 localScale { get => mLocalScale; set => mLocalScale = value; }

        /// <summary>
        /// Internal here, though public in Unity. Scales multiply axis by axis and take no account
        /// of rotation.
        /// </summary>
        internal Vector3 lossyScale => mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale);
        public Quaternion rotation
        {
            get => mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation;
            set => mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
        }
        public Vector3 position
        {
            get => mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition);
            set => mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
        }

        /// <summary>
        /// Internal here, though TransformPoint and InverseTransformPoint are public in Unity. In
        /// the inverse, an axis with zero scale maps to 0 rather than being divided by.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p) => rotation * Vector3.Scale(lossyScale, p) + position;
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Rotate(Quaternion.Euler(eulers), relativeTo);
        void Rotate(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) mLocalRotation = mLocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Rotate(Quaternion.AngleAxis(angle, axis), relativeTo);

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.mChildren.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            if (mParent == null) return;
            mParent.mChildren.Remove(this);
            mParent.mChildren.Insert(System.Math.Clamp(index, 0, mParent.mChildren.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        internal void CopyRect(RectTransform o) { anchorMin = o.anchorMin; anchorMax = o.anchorMax; pivot = o.pivot; sizeDelta = o.sizeDelta; }

        Vector2 ParentSize => mParent is RectTransform p ? p.rect.size : Vector2.zero;

        public Vector2 anchoredPosition
        {
            get { Vector2 s = ParentSize; return new Vector2(mLocalPosition.x - (Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x) - 0.5f) * s.x, mLocalPosition.y - (Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y) - 0.5f) * s.y); }
            set { Vector2 s = ParentSize; mLocalPosition = new Vector3(value.x + (Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x) - 0.5f) * s.x, value.y + (Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y) - 0.5f) * s.y, mLocalPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, mLocalPosition.z); } }

        public Rect rect
        {
            get
            {
                Vector2 s = ParentSize;
                Vector2 size = new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * s.x, sizeDelta.y + (anchorMax.y - anchorMin.y) * s.y);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }

        /// <summary>
        /// A null array, or one with fewer than four elements, throws here. Unity logs an error and
        /// returns without writing.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
