/*
 * Destroys, during a clash, each in-play card on either side that matches all the expressions used
 * as filters. After the base Execute runs, each match is destroyed unless it is independent,
 * indestructible or already dead. There is no select type, so every eligible match is destroyed
 * rather than one chosen card.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIClashDestroy : AIFiltersOnlyArgument
    {
        public AIClashDestroy(string text)
            : base(text)
        { }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            base.Execute(tagOwner, field, playPtn, query, tagTarget, clashTarget);

            List<AIVirtualCard> destroyCards = field.MultipleFiltering(field.CardListSet.BothInplayCards, Filters, tagOwner, playPtn, clashTarget);


            if (destroyCards != null && destroyCards.Count > 0)
            {
                for (int i = 0; i < destroyCards.Count; i++)
                {
                    AIVirtualCard card = destroyCards[i];

                    if (card.IsIndependent || card.IsIndestructible || card.IsDead)
                    {
                        continue;
                    }

                    card.Destroy();
                }
            }
        }
    }

} 
