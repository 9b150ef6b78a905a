// Stand-in for Spine's SkeletonGraphic (Spine.Unity), a renderer: it only records the animation
// it was told to play.
namespace Spine
{
    public class TrackEntry
    {
        internal string animationName;
        internal bool loop;
    }

    public class AnimationState
    {
        internal TrackEntry current;

        /// <summary>
        /// Any name is only recorded here; Spine throws ArgumentException for a name its skeleton
        /// lacks.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            current = new TrackEntry { animationName = animationName, loop = loop };
            return current;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.Component
    {
        public AnimationState AnimationState { get; private set; } = new AnimationState();

        internal override UnityEngine.Component CloneFor(UnityEngine.GameObject owner)
        {
            SkeletonGraphic copy = (SkeletonGraphic)base.CloneFor(owner);
            copy.AnimationState = new AnimationState();
            return copy;
        }
    }
}
