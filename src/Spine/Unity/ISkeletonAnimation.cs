/*
 * Interfaces for Unity skeleton components. One raises three bone update events, exposes
 * LateUpdate and gives access to its skeleton. The others expose an animation state, or a skeleton
 * data asset together with a skeleton.
 */
namespace Spine.Unity
{
    /// <summary>
    /// Each handler receives the animation component that raised the event.
    /// </summary>
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

    public interface ISkeletonAnimation
    {
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;
        void LateUpdate();
        Skeleton Skeleton { get; }
    }

    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
        Skeleton Skeleton { get; }
    }
}
