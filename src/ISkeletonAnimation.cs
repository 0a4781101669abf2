/*
 * Contract for Spine skeleton animators: three bone-update events that take a SkeletonRenderer, a
 * LateUpdate method and the Skeleton.
 */
using UnityEngine;

public delegate void UpdateBonesDelegate(SkeletonRenderer skeletonRenderer);

public interface ISkeletonAnimation
{
    event UpdateBonesDelegate UpdateLocal;
    event UpdateBonesDelegate UpdateWorld;
    event UpdateBonesDelegate UpdateComplete;

    void LateUpdate ();

    Spine.Skeleton Skeleton { get; }
}
