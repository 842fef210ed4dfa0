using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// 【プレイ回避】コレクション: holding a card back until the board has fought.
    /// </summary>
    public class PlaySkipTagCollection : TagCollection
    {
        public PlaySkipTagCollection() : base() { }

        public PlaySkipTagCollection(PlaySkipTagCollection param) : base(param) { }

        /// <summary>
        /// True when a play-skip tag of the owner holds; isUseEvo tells whether it is the evolved
        /// form's tag.
        /// </summary>
        public bool IsPlaySkip(AIVirtualCard tagOwner, List<int> playPtn, out bool isUseEvo)
        {
            isUseEvo = false;
            if (tagOwner == null || !HasTag)
            {
                return false;
            }
            var field = tagOwner.SelfField;
            for (int i = 0; i < TagList.Count; ++i)
            {
                var tag = TagList[i];
                if (tag.CheckCondition(tagOwner, playPtn, field.ParamQuery, field))
                {
                    var skip = tag.ArgumentExpressions as AIPlaySkip;
                    isUseEvo = skip != null && skip.IsEvol;
                    return true;
                }
            }
            return false;
        }
    }
}
