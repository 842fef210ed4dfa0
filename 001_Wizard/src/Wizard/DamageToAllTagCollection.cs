/*
 * Keeps damage-to-all tags in a collection of their own, with no logic beyond the base class
 * constructors.
 */
namespace Wizard
{
    public class DamageToAllTagCollection : TagCollection
    {
        public DamageToAllTagCollection() : base() { }
        public DamageToAllTagCollection(DamageToAllTagCollection param) : base(param) { }
    }
}
