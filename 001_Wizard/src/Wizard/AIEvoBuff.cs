/*
 * Parses an evolve-buff tag's argument expressions into two filter lists and four trailing values,
 * then evaluates the attack and life buffs for a virtual card. InitExpressions looks for a second
 * start mark between the first expression and the select type slot; the evolving card filters run
 * up to that mark and the buff target filters run from it. GetAttackBuff and GetLifeBuff return 0
 * until a successful parse has set their expressions.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// Layout: evolving card filters from the first start mark, buff target filters from the next
    /// mark, then select type, attack, life and temporary-or-permanent as the last four.
    /// </summary>
    public class AIEvoBuff : AIScriptArgumentExpressions
    {
        /// <summary>
        /// Offsets count back from the end of the list, so each value sits at _exprList.Count minus
        /// its offset.
        /// </summary>
        const int PERM_OR_TEMP_OFFSET = 1;
        const int LIFE_OFFSET = 2;
        const int ATTACK_OFFSET = 3;
        const int SELECT_TYPE_OFFSET = 4;

        public AIEvoBuff(string text)
            : base(text)
        {
        }

        public List<AIScriptTokenBase> EvoTargetFilters { get; private set; }
        public List<AIScriptTokenBase> BuffTargetFilters { get; private set; }
        public AIScriptTokenArgType SelectType { get; private set; }
        public AIScriptTokenArgType PermOrTemp { get; private set; }
        private AIPolishConvertedExpression attackArg;
        private AIPolishConvertedExpression lifeArg;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // Without both start marks and the four trailing values, the filters stay unset.
            AIScriptTokenArgType checkArgType;
            if (_exprList.Count <= SELECT_TYPE_OFFSET + 1 || !IsFirstFiltersEnd(_exprList[0], INIT_FILTERS, out checkArgType))
            {
                return;
            }
            // end indexes the select type. For example, with 8 expressions and the second mark at
            // 3, the evolving filters are 0..2, the buff filters are 3, the select type is 4,
            // attack is 5, life is 6 and the duration is 7.
            int end = _exprList.Count - SELECT_TYPE_OFFSET;
            int idx = -1;
            for (int i = 1; i < end; i++)
            {
                if (IsFirstFiltersEnd(_exprList[i], INIT_FILTERS, out checkArgType))
                {
                    idx = i;
                    break;
                }
            }
            // The loop starts at 1, so idx is only -1 here, meaning no second mark was found.
            if (idx <= 0)
            {
                return;
            }
            EvoTargetFilters = GetFilters(_exprList.GetRange(0, idx));
            BuffTargetFilters = GetFilters(_exprList.GetRange(idx, end - idx));

            // An unknown select type falls back to ALL_SELECT, an unknown duration to PERM.
            SelectType = IsLegalSelectType(_exprList[end], out checkArgType) ? checkArgType : AIScriptTokenArgType.ALL_SELECT;
            attackArg = _exprList[_exprList.Count - ATTACK_OFFSET];
            lifeArg = _exprList[_exprList.Count - LIFE_OFFSET];
            var duration = _exprList[_exprList.Count - PERM_OR_TEMP_OFFSET].tokenList[0] as AIScriptArgumentToken;
            PermOrTemp = duration != null && duration.ArgumentType == AIScriptTokenArgType.TEMP ? AIScriptTokenArgType.TEMP : AIScriptTokenArgType.PERM;
        }

        public int GetAttackBuff(AIVirtualCard tagOwner, List<int> playPtn)
        {
            // The cast truncates toward zero, so an evaluated 2.7 gives a buff of 2.
            return attackArg == null ? 0 : (int)attackArg.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField);
        }

        public int GetLifeBuff(AIVirtualCard tagOwner, List<int> playPtn)
        {
            return lifeArg == null ? 0 : (int)lifeArg.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField);
        }
    }
}
