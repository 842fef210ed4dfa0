/*
 * Applies a turn-end banish effect in the simulated field. After the base Execute runs, the
 * filters choose candidates from the cards in play on both sides. The select type then decides
 * whether every candidate is banished through the field, or only the card
 * SelectWorstTargetForBanish returns.
 */
using System.Linq;
using System.Collections.Generic;

namespace Wizard
{
    // ターンエンド時 ([戦場にいる兵士を][ランダムに]1体まで選んでいる兵士)を退かせる
    //
    // これがターンエンドに存在する場合は ⇒AITurnEndBanish

    public class AITurnEndBanish : AIFiltersAndSelectTypeArgument
    {

        public AITurnEndBanish(string text) : base(text)
        {
        }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            base.Execute(tagOwner, field, playPtn, query, tagTarget, clashTarget);

            // Candidates come from BothInplayCards; the class cards that the turn-end damage
            // effect searches are not included here.
            List<AIVirtualCard> targetBothInplayCards = field.MultipleFiltering(field.CardListSet.BothInplayCards,Filters,tagOwner,playPtn);

            if (targetBothInplayCards != null && 0 < targetBothInplayCards.Count)
            {
                // Select types other than all or random leave the field unchanged.
                switch (SelectType)
                {
                    case AIScriptTokenArgType.ALL_SELECT:
                        field.ApplyAllBanishToVirtualField(targetBothInplayCards);
                        break;
                    case AIScriptTokenArgType.RANDOM_SELECT:
                        AIVirtualCard worstTarget = AISimulationRemovalUtility.SelectWorstTargetForBanish(targetBothInplayCards, field, playPtn);

                        // A null pick means nothing is banished.
                        if (worstTarget != null)
                        {
                            worstTarget.Banish();
                        }

                        break;
                }
            }
        }
    }
}
