/*
 * Simulates banish effects that fire when a card evolves. ExecuteEvoBanish walks the owner's
 * AIEvoBanish tags. For each tag whose condition holds and whose trigger filters match the
 * evolving card, it collects in-play cards from both sides that pass the banish filters and hands
 * them to ExecuteBanish. ExecuteBanish banishes one card, picked as the worst target, for
 * RANDOM_SELECT; all of the cards for ALL_SELECT; and none for other select types.
 */
using System.Collections.Generic;
using Cute;

namespace Wizard
{
    public class EvoBanishTagCollection : TagCollection
    {
        public EvoBanishTagCollection() : base() { }
        public EvoBanishTagCollection(EvoBanishTagCollection param) : base(param) { }

        public void ExecuteEvoBanish(AIVirtualCard tagOwner, List<int> playPtn, AIVirtualCard evoCard)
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

                // The type test comes first, so CheckCondition only runs for tags whose argument
                // is an AIEvoBanish.
                if (tag.ArgumentExpressions is AIEvoBanish && tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                {
                    var evoBanishArg = tag.ArgumentExpressions as AIEvoBanish;

                    // The evolving card is matched with no comparison list. A mismatch skips this
                    // tag, but the loop keeps checking the rest.
                    if (!field.CheckMatchTargetFiltering(evoCard, null, evoBanishArg.EvoTargetFilters, playPtn, tagOwner))
                    {
                        continue;
                    }

                    // Candidates come from the in-play cards of both sides.
                    var targetCards = field.MultipleFiltering(field.CardListSet.BothInplayCards, evoBanishArg.BanishTargetFilters, tagOwner, playPtn, null, true);

                    this.ExecuteBanish(targetCards, evoBanishArg, field, playPtn);
                }
            }
        }

        private void ExecuteBanish(List<AIVirtualCard> targetCards, AIEvoBanish evoBanish, AIVirtualField field, List<int> playPtn)
        {
            // A null or empty candidate list ends here without banishing anything.
            if (targetCards.IsNotNullOrEmpty() == false)
            {
                return;
            }

            switch (evoBanish.SelectType)
            {
                case AIScriptTokenArgType.RANDOM_SELECT:
                    {
                        // Instead of a random choice, the simulation takes the card picked by
                        // SelectWorstTargetForBanish, so the same field gives the same result.
                        var target = AISimulationRemovalUtility.SelectWorstTargetForBanish(targetCards, field, playPtn);

                        if (target == null)
                            break;

                        target.Banish();
                    }
                    break;
                case AIScriptTokenArgType.ALL_SELECT:
                    {
                        for (int i = 0; i < targetCards.Count; ++i)
                        {
                            targetCards[i].Banish();
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
