// Stand-in for the Spine skeletal-animation runtime's types that src/ISkeletonAnimation.cs names;
// nothing is animated or drawn.
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
    }
}

public class SkeletonRenderer : MonoBehaviour
{
    public Spine.Skeleton skeleton;
}
