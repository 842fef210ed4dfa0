/*
 * Raises attack and life when cards are summoned. Each AISummonBuff tag filters the summoned cards
 * through the field, computes the buff amounts once, and then applies them either to the tag owner
 * or to each matching summoned card.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class SummonBuffTagCollection : TagCollection
    {
        public SummonBuffTagCollection() : base()
        {

        }

        public SummonBuffTagCollection(SummonBuffTagCollection param) : base(param)
        {

        }

        public void ApplySummonBuff(AIVirtualCard tagOwner, AIParamQuery query, AIVirtualField field, List<AIVirtualCard> summonCardList)
        {
            // The HasTag check is on the owner's own SummonBuffTags, not on this instance. Nothing
            // happens for a dead owner or a null list.
            if (tagOwner == null || summonCardList == null || !tagOwner.SummonBuffTags.HasTag || tagOwner.IsDead)
            {
                return;
            }
            

            for (int i = 0; i < TagList.Count; ++i)
            {
                var tag = TagList[i];
                if (!(tag.ArgumentExpressions is AISummonBuff))
                {
                    continue;
                }
                var summonBuffTags = tag.ArgumentExpressions as AISummonBuff;

                // カードの選択
                List<AIVirtualCard> targetList = field.MultipleFiltering(summonCardList, summonBuffTags.Filters, tagOwner);
                // A tag whose filters match no summoned card gives no buff.
                if (targetList == null || targetList.Count == 0)
                {
                    continue;
                }
                // The amounts are computed once per tag, before any card is changed, so the buffs
                // inside the loop cannot affect them.
                int atkBuff = summonBuffTags.GetAtkBuff(tagOwner, field, query);
                int lifeBuff = summonBuffTags.GetLifeBuff(tagOwner, field, query);
                for (int j = 0; j < targetList.Count; ++j)
                {
                    // For SELF, the owner is buffed once per matching card. For example, two
                    // matches at +1/+1 give the owner +2/+2.
                    if (summonBuffTags.BuffTargetType == AIScriptTokenArgType.SELF)
                    {
                        tagOwner.ModifyAttack(atkBuff, summonBuffTags.IsTemp);
                        tagOwner.ModifyLife(lifeBuff, summonBuffTags.IsTemp);
                    }
                    else if (summonBuffTags.BuffTargetType == AIScriptTokenArgType.SUMMON_FOLLOWER)
                    {
                        targetList[j].ModifyAttack(atkBuff, summonBuffTags.IsTemp);
                        targetList[j].ModifyLife(lifeBuff, summonBuffTags.IsTemp);
                    }
                }
            }
        }
    }
}
