/*
 * Holds an attack buff expression and a life buff expression, taken from the first two parsed
 * expressions. Each getter evaluates its expression against the owner's own field and returns it
 * as an int.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    public class AISurvivedBuff : AIScriptArgumentExpressions
    {
        private AIPolishConvertedExpression atkBuffArgument;
        private AIPolishConvertedExpression lifeBuffArgument;

        private const int ATTACK_BUFF_INDEX = 0;
        private const int LIFE_BUFF_INDERX = 1;

        public AISurvivedBuff(string text) : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // With fewer than two expressions both fields stay null. Expressions after index 1 are
            // never read.
            if (_exprList.Count < 2)
                return;

            atkBuffArgument = _exprList[ATTACK_BUFF_INDEX];
            lifeBuffArgument = _exprList[LIFE_BUFF_INDERX];
        }

        public int GetAttackBuff(AIVirtualCard tagOwner, List<int> playPtn = null, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            // tagTarget and clashTarget are passed straight through to EvalArg, and the result is
            // cast to int.
            return (int)atkBuffArgument.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField, tagTarget, clashTarget);
        }

        public int GetLifeBuff(AIVirtualCard tagOwner, List<int> playPtn = null, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            return (int)lifeBuffArgument.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField, tagTarget, clashTarget);
        }
    }
}
