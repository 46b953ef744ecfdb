// Stand-in for the Unity engine's Transform, RectTransform and RectTransformUtility (not the engine): the parent chain of position, rotation and scale, and UI rectangles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 mLocalPosition = Vector3.zero;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;
        [NonSerialized] internal Transform mParent;
        [NonSerialized] internal List<Transform> mChildren = new List<Transform>();

        internal virtual Vector3 GetLocalPosition()
        {
            return mLocalPosition;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            mLocalPosition = value;
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, mLocalRotation, mLocalScale);
                return mParent == null ? local : mParent.localToWorldMatrix * local;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + mLocalRotation * Vector3.Scale(mLocalScale, point);
            return mParent == null ? p : mParent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = mParent == null ? point : mParent.InverseTransformPoint(point);
            p = Quaternion.Inverse(mLocalRotation) * (p - localPosition);
            return new Vector3(Divide(p.x, mLocalScale.x), Divide(p.y, mLocalScale.y), Divide(p.z, mLocalScale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            mLocalRotation = mLocalRotation * Quaternion.AngleAxis(angle, axis);
        }

        /// <summary>
        /// The stub gives parent a getter only; in Unity, parent can also be set, which acts as
        /// SetParent with worldPositionStays true.
        /// </summary>
        public Transform parent
        {
            get { return mParent; }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, mParent))
            {
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool was = mGameObject.activeInHierarchy;
            if (mParent == null)
            {
                EngineHost.kRoots.Remove(mGameObject);
            }
            else
            {
                mParent.mChildren.Remove(this);
            }
            mParent = p;
            if (p == null)
            {
                EngineHost.kRoots.Add(mGameObject);
            }
            else
            {
                p.mChildren.Add(this);
            }
            if (worldPositionStays)
            {
                rotation = worldRotation;
                Vector3 s = p == null ? Vector3.one : p.lossyScale;
                mLocalScale = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
                position = worldPosition;
            }
            EngineHost.ActiveChanged(mGameObject, was);
        }

        // AddComponent<RectTransform>: a UI object's Transform becomes a RectTransform in place.
        internal void ReplaceWith(Transform t)
        {
            t.mGameObject = mGameObject;
            t.mLocalRotation = mLocalRotation;
            t.mLocalScale = mLocalScale;
            t.mParent = mParent;
            t.mChildren = mChildren;
            foreach (Transform child in mChildren)
            {
                child.mParent = t;
            }
            if (mParent != null)
            {
                mParent.mChildren[mParent.mChildren.IndexOf(this)] = t;
            }
            mGameObject.mComponents[mGameObject.mComponents.IndexOf(this)] = t;
            mGameObject.mTransform = t;
            t.localPosition = mLocalPosition;
            mDestroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 mAnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 mAnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 mPivot = new Vector2(0.5f, 0.5f);
        internal Vector2 mSizeDelta = new Vector2(100f, 100f);
        internal Vector2 mAnchoredPosition = Vector2.zero;

        public Vector2 anchorMin
        {
            get { return mAnchorMin; }
            set { mAnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return mAnchorMax; }
            set { mAnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return mPivot; }
            set { mPivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return mSizeDelta; }
            set { mSizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return mAnchoredPosition; }
            set { mAnchoredPosition = value; }
        }

        // The rectangle in local space: the parent's rect between the anchors, plus sizeDelta, around the pivot.
        public Rect rect
        {
            get
            {
                Rect p = ParentRect();
                float w = p.width * (mAnchorMax.x - mAnchorMin.x) + mSizeDelta.x;
                float h = p.height * (mAnchorMax.y - mAnchorMin.y) + mSizeDelta.y;
                return new Rect(-mPivot.x * w, -mPivot.y * h, w, h);
            }
        }

        private Rect ParentRect()
        {
            RectTransform p = mParent as RectTransform;
            return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
        }

        // Where anchoredPosition 0 lies in the parent's space.
        private Vector2 AnchorReference()
        {
            Rect p = ParentRect();
            return new Vector2(p.x + p.width * (mAnchorMin.x + (mAnchorMax.x - mAnchorMin.x) * mPivot.x),
                p.y + p.height * (mAnchorMin.y + (mAnchorMax.y - mAnchorMin.y) * mPivot.y));
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 a = AnchorReference() + mAnchoredPosition;
            return new Vector3(a.x, a.y, mLocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            mAnchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
            mLocalPosition = new Vector3(0f, 0f, value.z);
        }
    }

    public static class RectTransformUtility
    {
        // A screen point in the rectangle's local space; src/ passes no camera (an overlay canvas), where
        // world space is screen pixels.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The cam argument is ignored and the result is always true. In Unity, a given camera
            // casts a ray through the screen point onto the rectangle's plane, and the result is
            // false when that ray misses the plane.
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
