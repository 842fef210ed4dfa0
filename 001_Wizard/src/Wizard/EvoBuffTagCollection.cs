using System.Collections.Generic;
using Cute;

namespace Wizard
{
    public class EvoBuffTagCollection : TagCollection
    {
        public EvoBuffTagCollection() : base() { }
        public EvoBuffTagCollection(EvoBuffTagCollection param) : base(param) { }

        /// <summary>
        /// Buffs in-play cards on both sides that pass the buff filters, once per matching tag
        /// whose evo filters accept the evolving card.
        /// </summary>
        public void ApplyEvoBuff(AIVirtualCard tagOwner, List<int> playPtn, AIVirtualCard evoCard)
        {
            if (tagOwner == null || tagOwner.IsDead || HasTag == false )
            {
                return;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;

            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.ArgumentExpressions is AIEvoBuff && tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                {
                    var evoBuffArg = tag.ArgumentExpressions as AIEvoBuff;

                    if (!field.CheckMatchTargetFiltering(evoCard, null, evoBuffArg.EvoTargetFilters, playPtn, tagOwner))
                    {
                        continue;
                    }

                    var targetCards = field.MultipleFiltering(field.CardListSet.BothInplayCards, evoBuffArg.BuffTargetFilters, tagOwner, playPtn, null, true);

                    if(targetCards.IsNotNullOrEmpty())
                    {
                        var atkBuff = evoBuffArg.GetAttackBuff(tagOwner, playPtn);
                        var lfBuff = evoBuffArg.GetLifeBuff(tagOwner, playPtn);

                        // Only ALL_SELECT is applied; any other select type leaves the board
                        // unchanged.
                        switch(evoBuffArg.SelectType)
                        {
                            case AIScriptTokenArgType.ALL_SELECT:
                            {
                                // The buff is temporary only when PermOrTemp is TEMP; every other
                                // value applies it permanently.
                                field.ApplyAllBuffToVirtualField(targetCards, atkBuff, lfBuff, evoBuffArg.PermOrTemp == AIScriptTokenArgType.TEMP);
                                break;
                            }
                            default:
                                break;
                        }
                    }
                }
            }
        }
    }
}
