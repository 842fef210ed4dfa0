/*
 * Parses a fixed four-slot argument: target type, selection type, damage expression and count
 * expression, in that order. Each type comes from the leading token of its slot, and becomes NONE
 * when that token is not an argument token. The damage and count are kept as expressions. They are
 * evaluated only when GetDamage or GetTimes is called, against the owner's own field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    public class AISurvivedDamage : AIScriptArgumentExpressions
    {
        private AIPolishConvertedExpression damageArgument;
        private AIPolishConvertedExpression timesArgument;

        public AIScriptTokenArgType TargetType
        {
            get;
            private set;
        }

        public AIScriptTokenArgType SelectTargetType
        {
            get;
            private set;
        }

        private const int TARGET_INDEX = 0;
        private const int SELECT_TARGET_INDEX = 1;
        private const int DAMAGE_INDEX = 2;
        private const int TIMES_INDEX = 3;

        private readonly AIScriptTokenArgType[] LegalTargetArg = new AIScriptTokenArgType[]
        {
            AIScriptTokenArgType.ENEMY_FOLLOWER,
            AIScriptTokenArgType.ENEMY_CLASS
        };
        private readonly AIScriptTokenArgType[] LegalSelectTargetArg = new AIScriptTokenArgType[]
        {
            AIScriptTokenArgType.RANDOM_SELECT,
            AIScriptTokenArgType.ALL_SELECT
        };

        public AISurvivedDamage(string text) : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            // With fewer than four expressions nothing is set: both types keep their defaults and
            // both expressions stay null.
            if (_exprList.Count < 4)
                return;
            if (_exprList[TARGET_INDEX].tokenList[0] is AIScriptArgumentToken)
            {
                TargetType = (_exprList[TARGET_INDEX].tokenList[0] as AIScriptArgumentToken).ArgumentType;
            }
            else
            {
                TargetType = AIScriptTokenArgType.NONE;
            }

            // The selection slot is read the same way as the target slot, from index 1.
            if (_exprList[SELECT_TARGET_INDEX].tokenList[0] is AIScriptArgumentToken)
            {
                SelectTargetType = (_exprList[SELECT_TARGET_INDEX].tokenList[0] as AIScriptArgumentToken).ArgumentType;
            }
            else
            {
                SelectTargetType = AIScriptTokenArgType.NONE;
            }

            damageArgument = _exprList[DAMAGE_INDEX];
            timesArgument = _exprList[TIMES_INDEX];
        }

        /// <summary>
        /// Evaluates the damage expression on each call, using the owner's own field and
        /// ParamQuery, and casts the result to int.
        /// </summary>
        public int GetDamage(AIVirtualCard tagOwner, List<int> playPtn = null, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            return (int) damageArgument.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField, tagTarget, clashTarget);
        }

        /// <summary>
        /// Evaluates the count expression from index 3 the same way as GetDamage.
        /// </summary>
        public int GetTimes(AIVirtualCard tagOwner, List<int> playPtn = null, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            return (int)timesArgument.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField, tagTarget, clashTarget);
        }
    }
}
