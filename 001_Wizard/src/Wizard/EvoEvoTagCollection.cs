/*
 * Simulates effects that evolve other cards when a card evolves. ExecuteEvoEvo checks each
 * AIEvoEvo tag's condition and trigger filters against the evolving card, then gathers in-play
 * cards from both sides that match the target filters. It passes them to ExecuteEvolution, which
 * evolves one card for RANDOM_SELECT or every eligible card for ALL_SELECT. Cards that are already
 * evolved or dead are never evolved by it.
 */
using System.Collections.Generic;
using Cute;

namespace Wizard
{
    public class EvoEvoTagCollection : TagCollection
    {
        public EvoEvoTagCollection() : base() { }
        public EvoEvoTagCollection(EvoEvoTagCollection param) : base(param) { }

        public void ExecuteEvoEvo(AIVirtualCard tagOwner, List<int> playPtn, AIVirtualCard evoCard)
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

                if (tag.ArgumentExpressions is AIEvoEvo && tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                {
                    var evoEvoArg = tag.ArgumentExpressions as AIEvoEvo;

                    if (!field.CheckMatchTargetFiltering(evoCard, null, evoEvoArg.EvoTriggerFilters, playPtn, tagOwner))
                    {
                        continue;
                    }

                    var targetCards = field.MultipleFiltering(field.CardListSet.BothInplayCards, evoEvoArg.EvoTargetFilters, tagOwner, playPtn, null, true);

                    this.ExecuteEvolution(targetCards, evoEvoArg, field, playPtn);
                }
            }
        }

        private void ExecuteEvolution(List<AIVirtualCard> targetCards, AIEvoEvo evoEvo, AIVirtualField field, List<int> playPtn)
        {
            // No candidates means there is nothing to evolve.
            if (targetCards.IsNotNullOrEmpty() == false)
            {
                return;
            }

            switch (evoEvo.SelectType)
            {
                case AIScriptTokenArgType.RANDOM_SELECT:
                {
                    // The random pick is simulated by taking the card with the lowest value times
                    // side sign, so an ally of low value or an enemy of high value wins. For
                    // example, an ally worth 3 scores 3 and an enemy worth 5 scores -5, so the
                    // enemy is chosen.
                    var servantCard = targetCards.FindMin(c => c.EvaluateValueOnField(playPtn, true, true) * (c.IsAlly ? 1 : -1));

                    // If the chosen card is already evolved or dead, nothing happens; the
                    // next-best card is not tried.
                    if (servantCard != null && !servantCard.IsEvolution && !servantCard.IsDead)
                    {
                        servantCard.AutoEvolve();
                    }
                    break;
                }
                case AIScriptTokenArgType.ALL_SELECT:
                {
                    for (int i = 0; i < targetCards.Count; ++i)
                    {
                        var servantCard = targetCards[i];

                        // Each card is checked on its own, so evolved or dead cards are skipped
                        // while the rest still evolve.
                        if (!servantCard.IsEvolution && !servantCard.IsDead)
                        {
                            servantCard.AutoEvolve();
                        }
                    }
                    break;
                }
                default:
                    break;
            }
        }
    }
}
