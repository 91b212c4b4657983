// Stand-in for the Spine runtime's skeleton (not rendered): holds the flip only; skins are set and not drawn.
namespace Spine
{
    public class Skeleton
    {
        public bool FlipX { get; set; }

        public void SetSkin(string skinName)
        {
        }
    }
}
