/*
 * Parses a summon-buff argument text into summoned-card filters, a buff target, attack and life
 * expressions and a duration flag, reading the last four expressions by their offset from the end
 * of the expression list. The attack and life expressions are kept unevaluated and are computed on
 * each call against the given field's BestPlayPtn, so the buff amounts can change with the current
 * virtual field.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// Layout: summoned card filters, then the buff target (SELF or SUMMON_FOLLOWER), attack, life
    /// and temporary-or-permanent as the last four.
    /// </summary>
    public class AISummonBuff : AIScriptArgumentExpressions
    {
        const int PERM_OR_TEMP_OFFSET = 1;
        const int LIFE_OFFSET = 2;
        const int ATTACK_OFFSET = 3;
        const int TARGET_OFFSET = 4;

        public AISummonBuff(string text)
            : base(text)
        {
        }

        public List<AIScriptTokenBase> Filters { get; private set; }
        public AIScriptTokenArgType BuffTargetType { get; private set; }
        public bool IsTemp { get; private set; }
        private AIPolishConvertedExpression attackArg;
        private AIPolishConvertedExpression lifeArg;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // With no filter left before the four values, every property stays unset.
            if (_exprList.Count <= TARGET_OFFSET)
            {
                return;
            }
            // With six expressions, GetRange(0, 2) takes the filters, index 2 is the target, 3 the
            // attack, 4 the life and 5 the duration.
            Filters = GetFilters(_exprList.GetRange(0, _exprList.Count - TARGET_OFFSET));
            var target = _exprList[_exprList.Count - TARGET_OFFSET].tokenList[0] as AIScriptArgumentToken;
            BuffTargetType = target != null ? target.ArgumentType : AIScriptTokenArgType.NONE;
            attackArg = _exprList[_exprList.Count - ATTACK_OFFSET];
            lifeArg = _exprList[_exprList.Count - LIFE_OFFSET];
            var duration = _exprList[_exprList.Count - PERM_OR_TEMP_OFFSET].tokenList[0] as AIScriptArgumentToken;
            IsTemp = duration != null && duration.ArgumentType == AIScriptTokenArgType.TEMP;
        }

        public int GetAtkBuff(AIVirtualCard tagOwner, AIVirtualField field, AIParamQuery query)
        {
            // Null when InitExpressions returned early, which gives 0; the int cast truncates
            // toward zero, so 2.7 becomes 2 and -1.5 becomes -1.
            return attackArg == null ? 0 : (int)attackArg.EvalArg(tagOwner, field.BestPlayPtn, query, field);
        }

        public int GetLifeBuff(AIVirtualCard tagOwner, AIVirtualField field, AIParamQuery query)
        {
            return lifeArg == null ? 0 : (int)lifeArg.EvalArg(tagOwner, field.BestPlayPtn, query, field);
        }
    }
}
