using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// 【プレイアウト対象】コレクション: the targets a card prefers when it is played to finish the
    /// opposing leader.
    /// </summary>
    public class PlayoutTargetTagCollection : TagCollection
    {
        public PlayoutTargetTagCollection() : base() { }

        public PlayoutTargetTagCollection(PlayoutTargetTagCollection param) : base(param) { }

        /// <summary>
        /// The candidates that match a tag whose condition holds, in candidate order; all the
        /// candidates when no tag narrows them.
        /// </summary>
        public List<AIVirtualCard> GetPlayoutTargets(AIVirtualCard tagOwner, AIVirtualField field, List<AIVirtualCard> candidates)
        {
            if (tagOwner == null || !HasTag || candidates == null)
            {
                return candidates ?? new List<AIVirtualCard>();
            }
            var playPtn = field.BestPlayPtn;
            var result = new List<AIVirtualCard>();
            for (int i = 0; i < TagList.Count; ++i)
            {
                var tag = TagList[i];
                var filters = tag.ArgumentExpressions as AIFiltersOnlyArgument;
                if (filters == null || !tag.CheckCondition(tagOwner, playPtn, field.ParamQuery, field))
                {
                    continue;
                }
                var matched = field.MultipleFiltering(candidates, filters.Filters, tagOwner, playPtn);
                if (matched == null)
                {
                    continue;
                }
                foreach (var card in matched)
                {
                    if (!result.Contains(card)) result.Add(card);
                }
            }
            return result.Count > 0 ? result : candidates;
        }
    }
}
