/*
 * Banishes cards on the virtual field that match the filters parsed by
 * AIFiltersAndSelectTypeArgument. Depending on the select type, it banishes every match or one
 * chosen card.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AILastwordBanish : AIFiltersAndSelectTypeArgument
    {
        public AILastwordBanish(string text)
            : base(text)
        {
        }
        
        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            // base.Execute is not called, so only the banish below runs.
            var targetList = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, Filters, tagOwner, playPtn);
            if ((targetList != null) && (0 < targetList.Count)) {
                if (SelectType == AIScriptTokenArgType.ALL_SELECT) {
                    field.ApplyAllBanishToVirtualField(targetList);
                }
                else if (SelectType == AIScriptTokenArgType.RANDOM_SELECT) {
                    // For RANDOM_SELECT one card is picked by SelectWorstTargetForBanish using the
                    // field and play pattern. Other select types do nothing.
                    var target = AISimulationRemovalUtility.SelectWorstTargetForBanish(targetList, field, playPtn);
                    if (target != null) {
                        target.Banish();
                    }
                }
            }
        }
    }
}
