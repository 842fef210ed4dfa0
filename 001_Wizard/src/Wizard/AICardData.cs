using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// The parsed play tags of one card. Tags whose text can't be parsed are logged and left out.
    /// </summary>
    public class AICardData
    {
        public AICardData(AICardDataAsset asset)
        {
            CardID = asset.CardID;
            Tags = new List<AIPlayTag>();
            MergeCardDataAsset(asset);
        }

        public int CardID { get; private set; }

        public List<AIPlayTag> Tags { get; private set; }

        /// <summary>
        /// Adds the tags of another asset, such as the tags every card of a side shares.
        /// </summary>
        public void MergeCardDataAsset(AICardDataAsset asset)
        {
            if (asset == null || asset.Tags == null)
            {
                return;
            }
            foreach (var tagAsset in asset.Tags)
            {
                var tag = new AIPlayTag();
                if (tag.InitFromTextAsset(tagAsset))
                {
                    Tags.Add(tag);
                }
                else
                {
                    DebugTool.LogError("AICardData " + asset.CardID + ": tag " + tagAsset.Type + " can't be read");
                }
            }
        }
    }
}
