// Stand-in for the Spine runtime's animation state (not animated): animations are set and not played.
namespace Spine
{
    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
        }
    }
}
