// Stand-in for Spine's SkeletonData: what a skeleton file holds; here only its skins by name.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        public List<Skin> skins = new List<Skin>();

        public Skin FindSkin(string skinName)
        {
            return skins.Find(s => s.name == skinName);
        }
    }
}
