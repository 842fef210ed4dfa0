/*
 * Reacts to heals with damage. For each tag whose condition holds under the field's best play
 * pattern, it checks whether any healed card passes the AIHealDamage heal filters and, if one
 * does, runs that damage once.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class HealDamageTagCollection : TagCollection
    {
        public HealDamageTagCollection() : base() { }
        public HealDamageTagCollection(HealDamageTagCollection param) : base(param) { }

        public void Execute(AIVirtualCard tagOwner, List<AIVirtualCard> healedTargets)
        {
            if (HasTag == true)
            {
                // tagOwner is dereferenced without a null check, so callers must pass a card that
                // has a SelfField.
                var field = tagOwner.SelfField;

                for(int i=0; i < TagList.Count; ++i)
                {
                    if (TagList[i].CheckCondition(tagOwner, field.BestPlayPtn, field.ParamQuery, field, null, null))
                    {
                        var healDamageArg = TagList[i].ArgumentExpressions as AIHealDamage;

                        // The matched list only gates the effect; it is not passed to Execute.
                        var healTargets = field.MultipleFiltering(healedTargets, healDamageArg.HealFilters, tagOwner, field.BestPlayPtn, null, true);

                        if (healTargets != null && healTargets.Count > 0)
                        {
                            healDamageArg.Execute(tagOwner, field, field.BestPlayPtn, field.ParamQuery, null, null);
                        }
                    }
                }
            }
        }
    }
}
