/*
 * Scores a leader's life by evaluating the first parsed expression after substituting this call's
 * values for its leader-related variable tokens.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// リーダー体力評価
    /// </summary>
    public class AILeaderLifeEvaluation : AIScriptArgumentExpressions
    {
        public AILeaderLifeEvaluation(string text)
            : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            if ((_exprList == null) || (0 >= _exprList.Count)) {
                return;
            }
        }

        /// <summary>
        /// Requires at least one expression, and only index 0 is used. Tokens are rebuilt into a
        /// new list, so the stored expression stays unchanged between calls.
        /// </summary>
        public float Evaluate(int defLife, int life, AIVirtualCard leader, AIVirtualField field, List<int> playPtn, AIParamQuery query)
        {
            var exprs = _exprList[0];
            List<AIScriptTokenBase> convertExprs = new List<AIScriptTokenBase>();
            for (int i = 0; i < exprs.tokenList.Count; ++i) {
                AIScriptTokenBase tokenBase = exprs.tokenList[i];
                AIScriptTokenBase after = null;
                // 可変値の置き換え
                if (tokenBase is AIScriptVariableToken) {
                    AIScriptTokenVariableType valueType = ((AIScriptVariableToken)tokenBase).VariableType;
                    if (valueType == AIScriptTokenVariableType.LEADER_DEF_LIFE) {
                        after = new AIScriptNumericToken(defLife);
                    }
                    else if (valueType == AIScriptTokenVariableType.LEADER_CURRENT_LIFE) {
                        after = new AIScriptNumericToken(life);
                    }
                    else if (valueType == AIScriptTokenVariableType.IS_ALLY) {
                        after = new AIScriptNumericToken(leader.IsAlly ? 1 : 0);
                    }
                }
                if (after == null) {
                    after = tokenBase.Clone();
                }
                convertExprs.Add(after);
            }
            return AIScriptExpressionCalculator.CalculateExpression(convertExprs, playPtn, query, field, leader);
        }
    }
}
