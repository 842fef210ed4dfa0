/*
 * Lifts summoning restrictions when cards are summoned. For each AISummonRush tag whose condition
 * holds and whose filters match at least one summoned card, it clears summoning sickness on the
 * owner or on each matching summoned card. It also bars that card from attacking the class, sets
 * one available attack, and queues an attack-ready ally on the field's AllyAttackableTokenStack.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class SummonRushTagCollection : TagCollection
    {
        public SummonRushTagCollection() : base() { }

        public SummonRushTagCollection(SummonRushTagCollection param) : base(param)
        {

        }

        public void ApplySummonRush(AIVirtualCard tagOwner, List<int> playPtn, List<AIVirtualCard> summonCardList, AIVirtualCard clashTarget = null)
        {
            // The HasTag check reads the owner's SummonRushTags, not this instance.
            if (tagOwner == null || tagOwner.IsDead || !tagOwner.SummonRushTags.HasTag || summonCardList == null)
            {
                return;
            }

            // The field and its query come from the owner, so callers pass no field here.
            AIVirtualField field = tagOwner.SelfField;
            AIParamQuery query = field.ParamQuery;
            
            // 条件チェック
            for(int i = 0; i < TagList.Count; ++i)
            {
                var tag = TagList[i];
                if(tag.ArgumentExpressions is AISummonRush && tag.CheckCondition(tagOwner, playPtn, query, field, null, clashTarget))
                {
                    var summonRushTags = tag.ArgumentExpressions as AISummonRush;

                    // カードの選択
                    List<AIVirtualCard> targetList = field.MultipleFiltering(summonCardList, summonRushTags.Filters, tagOwner, playPtn, clashTarget);
                    // Even the SELF case needs at least one matching summoned card to reach the
                    // switch.
                    if(targetList == null || 0 >= targetList.Count)
                    {
                        continue;
                    }

                    // 速攻付与
                    switch (summonRushTags.RushTargetType)
                    {
                        case AIScriptTokenArgType.SELF:
                            {
                                // The owner qualifies only if it has summoning sickness, or it is
                                // in its first turn and its base card's IsQuick flag is off.
                                // Otherwise this break leaves the switch and nothing is granted.
                                if (!(tagOwner.IsSummonDrunkenness || (tagOwner.IsFirstTurn && !tagOwner.BaseCard.SkillApplyInformation.IsQuick)))
                                {
                                    break;
                                }
                                // Attacks are re-enabled against followers only: the class stays
                                // barred, and exactly one attack is allowed.
                                tagOwner.IsCantAttackClass = true;
                                tagOwner.IsSummonDrunkenness = false;
                                tagOwner.AttackableCount = 1;
                                // Only an ally that is now Attackable is pushed, which puts it in
                                // the field's ally attack stack.
                                if (tagOwner.Attackable && tagOwner.IsAlly)
                                {
                                    field.AllyAttackableTokenStack.Push(tagOwner);
                                }
                            }
                            break;
                        case AIScriptTokenArgType.SUMMON_FOLLOWER:
                            {
                                for(int j =0; j < targetList.Count; ++j)
                                {
                                    var target = targetList[j];
                                    // Uses the same eligibility test as SELF, applied to each
                                    // matching summoned card. Cards that fail it are left
                                    // unchanged.
                                    if (target.IsSummonDrunkenness || ( target.IsFirstTurn && !target.BaseCard.SkillApplyInformation.IsQuick))
                                    { 
                                        target.IsCantAttackClass = true;
                                        target.IsSummonDrunkenness = false;
                                        target.AttackableCount = 1;
                                        if (target.Attackable && target.IsAlly)
                                        {
                                            field.AllyAttackableTokenStack.Push(target);
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
    }
}
