// Stand-in for Spine (a skeletal-animation renderer plug-in; not here, no registry serves it): the
// Unity components. SkeletonAnimation and SkeletonGraphic advance their AnimationState once a frame
// while active, enabled and valid; nothing is drawn. Bones stand at the component's transform.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    // A component whose animation state the clock advances each frame; false once it is destroyed.
    internal interface IAnimated
    {
        bool Advance(float deltaTime);
    }

    internal static class SkeletonClock
    {
        static readonly List<IAnimated> sAnimated = new List<IAnimated>();
        static readonly Action sUpdater = Update;

        internal static void Add(IAnimated animated)
        {
            if (!EngineLoop.Updaters.Contains(sUpdater))
            {
                sAnimated.Clear();
                EngineLoop.Updaters.Add(sUpdater);
            }
            if (!sAnimated.Contains(animated))
            {
                sAnimated.Add(animated);
            }
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (IAnimated animated in sAnimated.ToArray())
            {
                try
                {
                    if (!animated.Advance(dt))
                    {
                        sAnimated.Remove(animated);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }

    // The skeleton data of a prefab, as plain text (see SkeletonData.Load).
    public class SkeletonDataAsset : ScriptableObject
    {
        public TextAsset skeletonJSON;
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public string initialSkinName;
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] public bool valid = true;
        [NonSerialized] public Skeleton skeleton = new Skeleton(new SkeletonData());

        public Skeleton Skeleton { get { return skeleton; } }

        // The prefab's skeleton data, read before the game's scripts wake.
        protected void LoadData()
        {
            if (skeletonDataAsset != null && skeletonDataAsset.skeletonJSON != null)
            {
                skeleton.data.Load(skeletonDataAsset.skeletonJSON.text);
            }
        }
    }

    public class SkeletonAnimation : SkeletonRenderer, IAnimated
    {
        public float timeScale = 1f;
        [NonSerialized] public AnimationState state;

        public SkeletonAnimation()
        {
            state = new AnimationState(skeleton.data);
        }

        public AnimationState AnimationState { get { return state; } }

        void Awake()
        {
            LoadData();
            SkeletonClock.Add(this);
        }

        bool IAnimated.Advance(float deltaTime)
        {
            if (!this)
            {
                return false;
            }
            if (valid && isActiveAndEnabled && state != null)
            {
                state.Update(deltaTime * timeScale);
            }
            return true;
        }
    }

    public class SkeletonGraphic : MaskableGraphic, IAnimated
    {
        // What a blank SkeletonGraphic of a placeholder plays once, standing for the starting
        // animation that the missing prefab names (the game waits for its Complete).
        const string PlaceholderAnimation = "animation";

        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        readonly SkeletonData mData = new SkeletonData();
        AnimationState mState;
        bool mInitialized;

        public SkeletonGraphic()
        {
            mState = new AnimationState(mData);
        }

        public AnimationState AnimationState { get { return mState; } }

        // Overwrite starts a new state; either way the starting animation plays on track 0.
        public void Initialize(bool overwrite)
        {
            if (mInitialized && !overwrite)
            {
                return;
            }
            mInitialized = true;
            if (overwrite)
            {
                mState = new AnimationState(mData);
            }
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                mState.SetAnimation(0, startingAnimation, startingLoop);
            }
            else if (gameObject.mPlaceholder && mState.GetCurrent(0) == null)
            {
                mState.SetAnimation(0, PlaceholderAnimation, false);
            }
        }

        void Awake()
        {
            SkeletonClock.Add(this);
            Initialize(false);
        }

        bool IAnimated.Advance(float deltaTime)
        {
            if (!this)
            {
                return false;
            }
            if (isActiveAndEnabled)
            {
                mState.Update(deltaTime * timeScale);
            }
            return true;
        }
    }

    public class SkeletonUtility : MonoBehaviour
    {
        public Transform boneRoot;

        // The bone hierarchy's root object, as the editor makes it; on a placeholder, its blank child.
        void Awake()
        {
            if (boneRoot != null)
            {
                return;
            }
            boneRoot = transform.Find("SkeletonUtility-Root");
            if (boneRoot == null)
            {
                boneRoot = new GameObject("SkeletonUtility-Root").transform;
                boneRoot.SetParent(transform, false);
            }
        }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.r = color.r;
            skeleton.g = color.g;
            skeleton.b = color.b;
            skeleton.a = color.a;
        }

        public static Vector3 GetWorldPosition(this Bone bone, Transform spineGameObjectTransform)
        {
            return spineGameObjectTransform.position;
        }
    }
}
