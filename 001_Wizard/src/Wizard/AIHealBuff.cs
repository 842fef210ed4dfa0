/*
 * Heals and buffs cards on the virtual field. InitExpressions splits the argument list into two
 * filter groups followed by a select type, an attack value and a life value. Execute runs the base
 * behaviour first and then buffs the cards matched by the second group. Parsing returns early,
 * leaving every property unset, when the first expression does not end a filter group or no later
 * one does.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// 回復と強化
    /// </summary>
    public class AIHealBuff : AIScriptArgumentExpressions
    {
        public AIHealBuff(string text)
            : base(text)
        {
        }

        /// <summary>回復フィルタリスト</summary>
        public List<AIScriptTokenBase> HealFilters { get; private set; }

        /// <summary>効果フィルタリスト</summary>
        public List<AIScriptTokenBase> BuffFilters { get; private set; }

        /// <summary>対象区分</summary>
        public AIScriptTokenArgType SelectType { get; private set; }

        /// <summary>強化プラス値</summary>
        public AIPolishConvertedExpression Attack { get; private set; }

        /// <summary>体力プラス値</summary>
        public AIPolishConvertedExpression Life { get; private set; }

        /// <summary>体力オフセット</summary>
        private const int LIFE_OFFSET = 1;

        /// <summary>攻撃力オフセット</summary>
        private const int ATTACK_OFFSET = 2;

        /// <summary>対象区分オフセット</summary>
        private const int SELECT_TYPE_OFFSET = 3;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            AIScriptTokenArgType foundFilterStart = AIScriptTokenArgType.NONE;
            if (!IsFirstFiltersEnd(_exprList[0], AIScriptArgumentExpressions.INIT_FILTERS, out foundFilterStart)) {
                return;
            }
            // The second group starts at the first later expression that IsFirstFiltersEnd
            // accepts. The loop starts at 1, so the check below only rejects -1, meaning none was
            // found.
            int secondFilterStartIndex = -1;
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
            // Buff filters stop before the last three expressions. For example, with 7 expressions
            // and the second group at 2, heal filters take 0–1, buff filters 2–3, the select type
            // 4, attack 5 and life 6.
            BuffFilters = GetFilters(_exprList.GetRange(secondFilterStartIndex, _exprList.Count - SELECT_TYPE_OFFSET - secondFilterStartIndex));

            AIPolishConvertedExpression selectTypeArg = _exprList[_exprList.Count - SELECT_TYPE_OFFSET];
            AIScriptTokenArgType foundSelectType = AIScriptTokenArgType.NONE;
            // An unrecognised select type falls back to ALL_SELECT.
            if (!IsLegalSelectType(selectTypeArg, out foundSelectType)) {
                SelectType = AIScriptTokenArgType.ALL_SELECT;
            }
            else {
                SelectType = foundSelectType;
            }

            Attack = _exprList[_exprList.Count - ATTACK_OFFSET];
            Life = _exprList[_exprList.Count - LIFE_OFFSET];
        }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            base.Execute(tagOwner, field, playPtn, query, tagTarget, clashTarget);
            var targetList = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, BuffFilters, tagOwner, playPtn);
            if ((targetList != null) && (0 < targetList.Count)) {
                // Both values are evaluated once and truncated to int before either branch uses
                // them.
                int attackValue = (int)Attack.EvalArg(tagOwner, playPtn, query, field);
                int lifeValue = (int)Life.EvalArg(tagOwner, playPtn, query, field);
                if (SelectType == AIScriptTokenArgType.ALL_SELECT) {
                    field.ApplyAllBuffToVirtualField(targetList, attackValue, lifeValue);
                }
                else if (SelectType == AIScriptTokenArgType.RANDOM_SELECT) {
                    // Only one card, chosen by SelectWorstTargetForBuff, receives both changes.
                    // Select types other than ALL_SELECT or RANDOM_SELECT change nothing.
                    var target = AISimulationRemovalUtility.SelectWorstTargetForBuff(targetList, attackValue, lifeValue);
                    if (target != null) {
                        target.ModifyAttack(attackValue);
                        target.ModifyLife(lifeValue);
                    }
                }
            }
        }
    }
}
