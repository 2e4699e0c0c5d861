// Stand-in for the Unity engine (not here; no registry serves it): the Transform hierarchy.
// Every GameObject gets a RectTransform, so UI casts of transform always hold.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        [SerializeField]
        Vector3 mLocalPosition = Vector3.zero;
        [SerializeField]
        Quaternion mLocalRotation = Quaternion.identity;
        [SerializeField]
        Vector3 mLocalScale = Vector3.one;

        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
        public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = mLocalRotation * Vector3.Scale(mLocalScale, p) + mLocalPosition;
            return mParent == null ? v : mParent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 p = (mParent == null ? w : mParent.InverseTransformPoint(w)) - mLocalPosition;
            p = Quaternion.Inverse(mLocalRotation) * p;
            return new Vector3(Div(p.x, mLocalScale.x), Div(p.y, mLocalScale.y), Div(p.z, mLocalScale.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public void Rotate(Vector3 euler) { mLocalRotation = mLocalRotation * Quaternion.Euler(euler); }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return mParent == null ? this : mParent.root; } }
        public int childCount { get { return mChildren.Count; } }
        public Transform GetChild(int index) { return mChildren[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == mParent)
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = p;
            if (p != null)
            {
                p.mChildren.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (was != gameObject.activeInHierarchy)
            {
                EngineLoop.ActiveChanged(gameObject, !was);
            }
        }

        public void SetAsLastSibling()
        {
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
                mParent.mChildren.Add(this);
            }
        }

        // A path of child names; on a placeholder a missing child is made blank. An empty path is
        // the transform itself, as in Unity.
        public Transform Find(string n)
        {
            Transform t = this;
            if (n.Length == 0)
            {
                return t;
            }
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.mChildren)
                {
                    if (c.gameObject.name == part && !c.mDestroyed)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    if (!t.gameObject.mPlaceholder)
                    {
                        return null;
                    }
                    next = Placeholders.BlankChild(t, part);
                }
                t = next;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField]
        Vector2 mSizeDelta = new Vector2(100, 100);
        [SerializeField]
        Vector2 mPivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get { return mSizeDelta; } set { mSizeDelta = value; } }
        public Vector2 pivot { get { return mPivot; } set { mPivot = value; } }

        public Vector2 anchoredPosition
        {
            // The local position itself, with no anchor or pivot offset, unlike Unity, which
            // measures from the anchor reference point.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Size is sizeDelta alone, whereas Unity adds the anchors' span of the parent, so
        /// stretched anchors give a different rectangle.
        /// </summary>
        public Rect rect { get { return new Rect(-mPivot.x * mSizeDelta.x, -mPivot.y * mSizeDelta.y, mSizeDelta.x, mSizeDelta.y); } }
    }
}
