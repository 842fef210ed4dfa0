/*
 * Holds the type, argument and condition strings from which an AIPlayTag initializes itself.
 */
namespace Wizard
{
    public class AIPlayTagAsset
    {
        public AIPlayTagAsset()
        {
        }

        public string Type { get; set; }
        public string Arg { get; set; }
        public string Condition { get; set; }
    }
}
