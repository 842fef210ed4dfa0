// Stand-in for Spine's Skeleton: the posed instance of a skeleton (bones, slots, skins) that a
// Spine component animates. It keeps the skin set on it and the time it was moved by; nothing is
// posed or drawn.
namespace Spine
{
    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            this.data = data;
        }

        public SkeletonData data { get; private set; }

        private Skin skin;
        private float time;

        /// <summary>
        /// Shows the skin of that name: the data's skin, or a skin of that name that the data
        /// gains, as no skeleton file is read.
        /// </summary>
        public void SetSkin(string skinName)
        {
            Skin found = data.FindSkin(skinName);
            if (found == null)
            {
                found = new Skin(skinName);
                data.skins.Add(found);
            }
            skin = found;
        }

        /// <summary>
        /// Puts every slot back as the setup pose has it.
        /// </summary>
        public void SetSlotsToSetupPose()
        {
        }

        public void Update(float delta)
        {
            time += delta;
        }
    }
}
