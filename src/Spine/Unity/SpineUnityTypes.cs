/*
 * Spine.Unity interfaces for components that expose an AnimationState, a skeleton component, a
 * skeleton data asset or a renderer. ISkeletonAnimation adds bone update events.
 * MeshGeneratorBuffers groups a vertex count with position, UV and color arrays and their
 * MeshGenerator, for MeshGeneratorDelegate handlers.
 */
namespace Spine.Unity
{
    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface IHasSkeletonComponent
    {
        ISkeletonComponent SkeletonComponent { get; }
    }

    public interface IHasSkeletonDataAsset
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }

    public interface IHasSkeletonRenderer
    {
        SkeletonRenderer SkeletonRenderer { get; }
    }

    public interface ISkeletonAnimation
    {
        /// <summary>
        /// All three events use UpdateBonesDelegate, so their handlers receive an
        /// ISkeletonAnimation argument.
        /// </summary>
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;
        Skeleton Skeleton { get; }
    }

    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
        Skeleton Skeleton { get; }
    }

    public struct MeshGeneratorBuffers
    {
        public int vertexCount;
        public UnityEngine.Vector3[] vertexBuffer;
        public UnityEngine.Vector2[] uvBuffer;
        public UnityEngine.Color32[] colorBuffer;
        public MeshGenerator meshGenerator;
    }

    public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);

    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}
