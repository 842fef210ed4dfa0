/*
 * Applies a turn-end destroy effect in the simulated field. After the base Execute runs, the
 * filters choose candidates from the cards in play on both sides. The select type then decides
 * whether every candidate is destroyed through the field, or only the card
 * SelectWorstTargetForDestroy returns.
 */
using System.Linq;
using System.Collections.Generic;

namespace Wizard
{
    // これがターンエンドに存在する場合は ⇒AITurnEndDestroy

    public class AITurnEndDestroy : AIFiltersAndSelectTypeArgument
    {

        public AITurnEndDestroy(string text) : base(text)
        {
        }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            base.Execute(tagOwner, field, playPtn, query, tagTarget, clashTarget);
            List<AIVirtualCard> targetBothInplayCards = field.MultipleFiltering(field.CardListSet.BothInplayCards, Filters, tagOwner, playPtn);

            if (targetBothInplayCards != null && 0 < targetBothInplayCards.Count)
            {
                // Select types other than all or random leave the field unchanged.
                switch (SelectType)
                {
                    case AIScriptTokenArgType.ALL_SELECT:
                        field.ApplyAllDestroyToVirtualField(targetBothInplayCards);
                        break;
                    case AIScriptTokenArgType.RANDOM_SELECT:
                        AIVirtualCard worstTarget = AISimulationRemovalUtility.SelectWorstTargetForDestroy(targetBothInplayCards, field, playPtn);

                        // A null pick means nothing is destroyed.
                        if (worstTarget != null)
                        {
                            worstTarget.Destroy();
                        }
                        break;
                }
            }
        }
    }
}
