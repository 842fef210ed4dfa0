/*
 * Deals damage to cards on the virtual field that match the inherited filters, either to all of
 * them or to one chosen card. The damage amount comes from the last argument expression.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AILastwordDamage : AIFiltersAndSelectTypeArgument
    {
        public AILastwordDamage(string text)
            : base(text)
        {
        }
        
        /// <summary>ダメージ値</summary>
        public AIPolishConvertedExpression Damage { get; private set; }

        /// <summary>
        /// Places the select type second from the end so the damage value can follow it.
        /// </summary>
        protected override int SELECT_TYPE_OFFSET { get { return 2; } }

        /// <summary>ダメージオフセット</summary>
        private readonly int DAMAGE_ARG_OFFSET = 1;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            // Reads _exprList after the base call has set it up; the damage is the final
            // expression.
            Damage = _exprList[_exprList.Count - DAMAGE_ARG_OFFSET];
        }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            var targetList = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, Filters, tagOwner, playPtn);
            if ((targetList != null) && (0 < targetList.Count)) {
                // Evaluated once and truncated to int. For RANDOM_SELECT a single card comes from
                // SelectWorstTargetForDamage, and other select types do nothing.
                int damageValue = (int)Damage.EvalArg(tagOwner, playPtn, query, field);
                if (SelectType == AIScriptTokenArgType.ALL_SELECT) {
                    field.ApplyAllDamageToVirtualField(targetList, damageValue);
                }
                else if (SelectType == AIScriptTokenArgType.RANDOM_SELECT) {
                    var target = AISimulationRemovalUtility.SelectWorstTargetForDamage(targetList, damageValue);
                    if (target != null) {
                        target.AddDamage(damageValue);
                    }
                }
            }
        }
    }
}
