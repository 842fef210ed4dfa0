/*
 * Summons at most one token on the virtual field. The field picks its ID from the owner, the play
 * pattern and a cost taken from the first argument expression.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// 進化時再生
    /// </summary>
    public class AIReanimate : AIScriptArgumentExpressions
    {
        public AIReanimate(string text)
            : base(text)
        {
        }

        private AIPolishConvertedExpression _costArgument = null;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            if (0 < _exprList.Count) {
                _costArgument = _exprList[0];
            }
        }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            // The cost is truncated to int before EvalReanimateTokenID. An ID of 0 or less summons
            // nothing; otherwise that single ID is summoned on the owner's side with null
            // conditions.
            int id = field.EvalReanimateTokenID(tagOwner, (int)_costArgument.EvalArg(tagOwner, playPtn, query, field), playPtn);
            if (0 < id) {
                field.summonTokenOnVirtualField(new List<int>(1) { id }, tagOwner, tagOwner.IsAlly, null, true);
            }
        }
    }
}
