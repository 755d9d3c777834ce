// Stand-in for Spine's runtime (namespaces Spine and Spine.Unity): a skeleton that records its skin.
namespace Spine
{
    public class Skeleton
    {
        public string skin = "default";
        public void SetSkin(string skinName) => skin = skinName;
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : UnityEngine.Behaviour
    {
        public Spine.Skeleton skeleton = new Spine.Skeleton();
    }
}
