// Stand-in for the Spine runtime classes (Spine, Spine.Unity) named by the vendored src/Spine interfaces; nothing uses them.
namespace Spine
{
    public class AnimationState
    {
    }

    public class Skeleton
    {
    }

    public class AtlasPage
    {
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset
    {
    }

    public class SkeletonRenderer
    {
    }

    public class MeshGenerator
    {
    }
}
