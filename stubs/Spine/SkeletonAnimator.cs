// Stand-in for Spine's SkeletonAnimator: the component that shows a Spine skeleton driven by the
// engine's animator. It holds the skeleton (no skeleton file is read, so it starts with no skins);
// nothing is drawn.
namespace Spine.Unity
{
    public class SkeletonAnimator : UnityEngine.MonoBehaviour
    {
        private Skeleton mSkeleton;

        public Skeleton skeleton
        {
            get
            {
                if (mSkeleton == null) mSkeleton = new Skeleton(new SkeletonData());
                return mSkeleton;
            }
        }
    }
}
