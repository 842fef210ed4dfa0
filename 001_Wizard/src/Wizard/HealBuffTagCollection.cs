/*
 * Reacts to heals. For each tag whose condition holds under the field's best play pattern, the
 * healed cards are filtered by that tag's AIHealBuff heal filters, and the buff runs once if any
 * card matches.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class HealBuffTagCollection : TagCollection
    {
        public HealBuffTagCollection() : base() { }
        public HealBuffTagCollection(HealBuffTagCollection param) : base(param) { }

        public void Execute(AIVirtualCard tagOwner, List<AIVirtualCard> healedTargets)
        {
            if (HasTag == true)
            {
                var field = tagOwner.SelfField;

                for(int i=0; i < TagList.Count; ++i)
                {
                    if (TagList[i].CheckCondition(tagOwner, field.BestPlayPtn, field.ParamQuery, field, null, null))
                    {
                        var healBuffArg = TagList[i].ArgumentExpressions as AIHealBuff;

                        // The filtered list only decides whether the buff fires; the buff itself
                        // is executed without the matched cards.
                        var healTargets = field.MultipleFiltering(healedTargets, healBuffArg.HealFilters, tagOwner, field.BestPlayPtn, null, true);

                        if (healTargets != null && healTargets.Count > 0)
                        {
                            // The effect runs once per tag, however many healed cards match.
                            healBuffArg.Execute(tagOwner, field, field.BestPlayPtn, field.ParamQuery, null, null);
                        }
                    }
                }
            }
        }
    }
}
