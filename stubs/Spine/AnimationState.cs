// Stand-in for the Spine runtime's animation state (not animated): holds the current animation of each track only.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        // The name of the animation on track 0, or null.
        public string Current
        {
            get
            {
                var entry = GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(trackIndex, new Animation(animationName), loop);
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }
    }

    public class TrackEntry
    {
        public int TrackIndex { get; private set; }
        public Animation Animation { get; private set; }
        public bool Loop { get; private set; }

        public TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }
    }

    public class Animation
    {
        public string Name { get; private set; }

        public Animation(string name)
        {
            Name = name;
        }
    }
}
