using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// Raw AI data of one card: its id and its play tags as text.
    /// </summary>
    public class AICardDataAsset
    {
        public AICardDataAsset()
        {
            Tags = new List<AIPlayTagAsset>();
        }

        public int CardID { get; set; }
        public List<AIPlayTagAsset> Tags { get; set; }
    }
}
