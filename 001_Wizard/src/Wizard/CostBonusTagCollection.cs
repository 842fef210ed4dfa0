/*
 * Sums the cost bonus of a card still in hand, adding the truncated argument of each tag whose
 * condition holds for the given play pattern.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class CostBonusTagCollection : TagCollection
    {
        public CostBonusTagCollection() : base() {}
        public CostBonusTagCollection(CostBonusTagCollection param) : base(param) {}

        public int GetCostBonus(AIVirtualCard tagOwner, List<int> playPtn)
        {
            int costBonus = 0;

            // Dead cards, cards already on the field and empty collections get no bonus, so 0 is
            // returned.
            if (tagOwner == null || tagOwner.IsDead || tagOwner.IsOnField || HasTag == false )
            {
                return costBonus;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;


            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                {
                    // Each value is cast to int before it is added, so fractions are dropped per
                    // tag: 1.5 and 1.5 add up to 2, not 3.
                    costBonus += (int)tag.EvalArg(tagOwner, playPtn, query, field, null, null);
                }
            }

            return costBonus;
        }
    }
}
