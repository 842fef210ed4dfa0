/*
 * Narrows a list of candidate target cards. Each filter-only tag whose condition holds filters the
 * candidates, and the results are merged. If nothing survives the merge, the full original list is
 * returned.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard
{
    /// <summary>
    /// カードをターゲット対象を絞り込むコレクションのクラス
    /// </summary>
    public class TargetTagCollection : TagCollection
    {
        public TargetTagCollection() : base()
        {

        }

        public TargetTagCollection(TargetTagCollection param) : base(param)
        {

        }

        /// <summary>
        /// 絞り込んだターゲット候補対象を返す
        /// </summary>
        public List<AIVirtualCard> FilteringTargetCards(AIVirtualCard tagOwner, List<AIVirtualCard> targetCards, List<int> playPtn)
        {
            IEnumerable<AIVirtualCard> resultCards = new List<AIVirtualCard>();
            // With no owner or no tags, the same list instance is handed back unchanged.
            if(tagOwner == null || !HasTag)
            {
                return targetCards;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;

            // 有効なMatch条件がある場合はフィルタリングして返す。
            for (int i = 0; i < TagList.Count; ++i)
            {
                var tag = TagList[i];
                if(tag.ArgumentExpressions is AIFiltersOnlyArgument && tag.CheckCondition(tagOwner, playPtn, query,field))
                {
                    var target = tag.ArgumentExpressions as AIFiltersOnlyArgument;
                    // フィルタリレーション条件をマージする
                    List<AIVirtualCard> list = field.MultipleFiltering(targetCards, target.Filters, tagOwner, playPtn);
                    if(list != null)
                    {
                        // Union keeps first-seen order and drops cards already merged from an
                        // earlier tag.
                        resultCards = resultCards.Union(list);
                    }
                }
            }
            // 有効なMatch条件がない場合はフィルタリングせずにそのまま返す
            if (false == resultCards.IsNotNullOrEmpty())
            {
                return targetCards;
            }

            return resultCards.ToList();
        }
    }
}
