/*
 * Keeps the first parsed expression and evaluates it for a card, using that card's own field and
 * parameter query.
 */
using System.Collections.Generic;
namespace Wizard
{
    public class AIOtherEvoBonus : AIScriptArgumentExpressions
    {
        public AIOtherEvoBonus(string text)
            : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            // Requires at least one expression after the base call.
            valueArg = _exprList[0];
        }

        public float GetEvaluateValue(AIVirtualCard tagOwner, List<int> playPtn)
        {
            return valueArg.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField);
        }

        private AIPolishConvertedExpression valueArg;
    }
}
