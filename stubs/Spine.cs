// Stand-in for the Spine animation runtime (Spine.Unity), which can't be had here: it draws
// nothing and keeps the name of the animation playing.
namespace Spine
{
    public class AnimationState
    {
        string current, next;
        float nextAt;

        public void SetAnimation(int trackIndex, string animationName, bool loop) { current = animationName; next = null; }
        // The queued animation takes over once the delay has passed.
        public void AddAnimation(int trackIndex, string animationName, bool loop, float delay) { next = animationName; nextAt = UnityEngine.Time.time + delay; }
        public string Name => next != null && UnityEngine.Time.time >= nextAt ? next : current;
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.MonoBehaviour
    {
        public AnimationState AnimationState = new AnimationState();
    }
}
