// Stand-in for Spine's Skin: a named set of attachments of a skeleton.
namespace Spine
{
    public class Skin
    {
        public Skin(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
    }
}
