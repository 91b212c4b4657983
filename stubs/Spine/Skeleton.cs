// Stand-in for the Spine runtime's skeleton (not rendered): holds the skin and the flip only.
namespace Spine
{
    public class Skeleton
    {
        public Skin Skin { get; private set; }
        public bool FlipX { get; set; }

        public void SetSkin(string skinName)
        {
            if (Skin == null || Skin.Name != skinName)
            {
                Skin = skinName == null ? null : new Skin(skinName);
            }
        }
    }

    public class Skin
    {
        public string Name { get; private set; }

        public Skin(string name)
        {
            Name = name;
        }
    }
}
