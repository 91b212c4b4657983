// Stand-in for the Spine runtime's animation state (not animated): holds the current animation of each track only.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        readonly Dictionary<int, string> tracks = new Dictionary<int, string>();

        // The name of the animation on track 0, or null.
        public string Current
        {
            get
            {
                string name;
                return tracks.TryGetValue(0, out name) ? name : null;
            }
        }

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = animationName;
        }
    }
}
