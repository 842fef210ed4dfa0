/*
 * Heals and deals damage on the virtual field. Parsing reads two filter groups followed by a
 * select type and a damage value. Execute runs the base behaviour first and then damages the cards
 * matched by the second group. When the first expression does not end a filter group or no later
 * one does, InitExpressions returns with every property unset.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// 回復とダメージ
    /// </summary>
    public class AIHealDamage : AIScriptArgumentExpressions
    {
        public AIHealDamage(string text)
            : base(text)
        {
        }
        
        /// <summary>回復フィルタリスト</summary>
        public List<AIScriptTokenBase> HealFilters { get; private set; }

        /// <summary>効果フィルタリスト</summary>
        public List<AIScriptTokenBase> DamageFilters { get; private set; }

        /// <summary>対象区分</summary>
        public AIScriptTokenArgType SelectType { get; private set; }

        /// <summary>ダメージ値</summary>
        public AIPolishConvertedExpression Damage { get; private set; }

        /// <summary>ダメージオフセット</summary>
        private const int DAMAGE_OFFSET = 1;

        /// <summary>対象区分オフセット</summary>
        private const int SELECT_TYPE_OFFSET = 2;
        
        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            AIScriptTokenArgType foundFilterStart = AIScriptTokenArgType.NONE;
            if (!IsFirstFiltersEnd(_exprList[0], AIScriptArgumentExpressions.INIT_FILTERS, out foundFilterStart)) {
                return;
            }
            int secondFilterStartIndex = -1;
            // The second group starts at the first later expression that IsFirstFiltersEnd
            // accepts. The loop starts at 1, so the check below only rejects -1, meaning none was
            // found.
            for (int i = 1; i < _exprList.Count; i++) {
                if (IsFirstFiltersEnd(_exprList[i], AIScriptArgumentExpressions.INIT_FILTERS, out foundFilterStart)) {
                    secondFilterStartIndex = i;
                    break;
                }
            }
            if (secondFilterStartIndex <= 0) {
                return;
            }
            HealFilters = GetFilters(_exprList.GetRange(0, secondFilterStartIndex));
            // Damage filters stop before the last two expressions. With 6 expressions and the
            // second group at 2, heal filters take 0–1, damage filters 2–3, the select type 4 and
            // the damage 5.
            DamageFilters = GetFilters(_exprList.GetRange(secondFilterStartIndex, _exprList.Count - SELECT_TYPE_OFFSET - secondFilterStartIndex));

            AIPolishConvertedExpression selectTypeArg = _exprList[_exprList.Count - SELECT_TYPE_OFFSET];
            AIScriptTokenArgType foundSelectType = AIScriptTokenArgType.NONE;
            // An unrecognised select type falls back to ALL_SELECT.
            if (!IsLegalSelectType(selectTypeArg, out foundSelectType)) {
                SelectType = AIScriptTokenArgType.ALL_SELECT;
            }
            else {
                SelectType = foundSelectType;
            }

            Damage = _exprList[_exprList.Count - DAMAGE_OFFSET];
        }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            base.Execute(tagOwner, field, playPtn, query, tagTarget, clashTarget);
            var targetList = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, DamageFilters, tagOwner, playPtn);
            if ((targetList != null) && (0 < targetList.Count)) {
                // The damage is evaluated once and truncated to int.
                int damageValue = (int)Damage.EvalArg(tagOwner, playPtn, query, field);
                if (SelectType == AIScriptTokenArgType.ALL_SELECT) {
                    field.ApplyAllDamageToVirtualField(targetList, damageValue);
                }
                else if (SelectType == AIScriptTokenArgType.RANDOM_SELECT) {
                    // In RANDOM_SELECT mode a single card, picked by SelectWorstTargetForDamage,
                    // takes the damage. Other select types do nothing.
                    var target = AISimulationRemovalUtility.SelectWorstTargetForDamage(targetList, damageValue);
                    if (target != null) {
                        target.AddDamage(damageValue);
                    }
                }
            }
        }
    }
}
