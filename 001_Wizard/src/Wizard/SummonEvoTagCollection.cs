/*
 * Evolves the tag owner automatically when the just-summoned cards match any of its summon-evolve
 * tags whose condition holds.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class SummonEvoTagCollection : TagCollection
    {
        public SummonEvoTagCollection() : base() { }

        public SummonEvoTagCollection(SummonEvoTagCollection param) : base(param) { }

        public void ExecuteSummonEvo(AIVirtualCard tagOwner, AIParamQuery query, List<AIVirtualCard> summonCardList)
        {
            if (tagOwner == null || tagOwner.IsDead || !tagOwner.SummonEvoTags.HasTag || summonCardList == null)
            {
                return;
            }

            // Only a unit that has not yet evolved can trigger this.
            if (!tagOwner.IsUnit || tagOwner.IsEvolution)
            {
                return;
            }

            // Matches are summed over all qualifying tags. Only whether the total is above zero
            // matters, so one match and five matches give the same single AutoEvolve call.
            int totalSummonedCardCount = 0;
            for (int i = 0; i < TagList.Count; ++i)
            {
                var tag = TagList[i];
                // The condition check gets only the owner, the query and the owner's field; the
                // other arguments are null.
                if (tag.CheckCondition(tagOwner, null, query, tagOwner.SelfField, null, null) && tag.ArgumentExpressions is AISummonEvo)
                {
                    var summonEvoTag = tag.ArgumentExpressions as AISummonEvo;
                    var filterList = tagOwner.SelfField.MultipleFiltering(summonCardList, summonEvoTag.Filters, tagOwner);
                    totalSummonedCardCount += (filterList != null) ? filterList.Count : 0;
                }
            }
            if (totalSummonedCardCount > 0)
            {
                tagOwner.AutoEvolve();
            }
        }
    }
}
