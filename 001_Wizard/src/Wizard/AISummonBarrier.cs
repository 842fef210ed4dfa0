/*
 * Reads a summon-time barrier argument into Filters, BarrierTarget, BarrierType and the optional
 * cut or clipping expressions. Parsing looks for the first expression led by a token in
 * LEGAL_BARRIER_TARGET_ARGS. The expressions before it become filters and the next one names the
 * barrier type. The target may be the very first expression, which gives filters built from an
 * empty range. Only damage-cut and damage-clip types read the one or two value expressions after
 * the type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    public class AISummonBarrier : AIScriptArgumentExpressions
    {
        /// <summary>
        /// These argument types mark the split between the filter expressions before them and the
        /// barrier arguments after them.
        /// </summary>
        private readonly AIScriptTokenArgType[] LEGAL_BARRIER_TARGET_ARGS
            = new AIScriptTokenArgType[] { AIScriptTokenArgType.SELF, AIScriptTokenArgType.SUMMON_FOLLOWER, AIScriptTokenArgType.ALLY_CLASS };


        public List<AIScriptTokenBase> Filters
        {
            get;
            private set;
        }

        public AIScriptTokenArgType BarrierTarget
        {
            get;
            private set;
        }

        public AIScriptTokenArgType BarrierType
        {
            get;
            private set;
        }

        public AIPolishConvertedExpression CutOrClippingValue
        {
            get;
            private set;
        }

        public AIPolishConvertedExpression ClippingRange
        {
            get;
            private set;
        }

        public AISummonBarrier(string text) : base(text)
        {
        }


        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // Resetting first means every early return below leaves NONE or null in each property
            // it did not reach.
            Filters = null;
            BarrierTarget = AIScriptTokenArgType.NONE;
            BarrierType = AIScriptTokenArgType.NONE;
            CutOrClippingValue = null;
            ClippingRange = null;

            // Fewer than two expressions are rejected, since a target plus a type without a
            // value needs only two.
            if (_exprList.Count < 2)
            {
                return;
            }

            int targetExpIndex = -1;
            AIScriptTokenArgType target;
            for (int i = 0; i < _exprList.Count; i++)
            {
                target = AIScriptTokenArgType.NONE;

                if (IsLegalBarrierTarget(_exprList[i], out target))
                {
                    targetExpIndex = i;
                    BarrierTarget = target;
                    break;
                }
            }

            // Parsing stops when no target was found or when nothing follows it to name the
            // barrier type. For example, with the target last of three expressions, 2 + 1 = 3 is
            // out of range.
            if (targetExpIndex < 0 || targetExpIndex + 1 >= _exprList.Count)
            {
                return;
            }

            Filters = GetFilters(_exprList.GetRange(0, targetExpIndex));

            AIPolishConvertedExpression barrierArg = _exprList[targetExpIndex + 1];

            if (barrierArg.tokenList != null && 0 < barrierArg.tokenList.Count)
            {
                AIScriptTokenBase tok = barrierArg.tokenList[0];
                if (tok is AIScriptArgumentToken)
                {
                    BarrierType = (tok as AIScriptArgumentToken).ArgumentType;
                }
            }

            // Other barrier types need no value, so parsing ends with both value expressions null.
            if (BarrierType != AIScriptTokenArgType.DAMAGE_CUT && BarrierType != AIScriptTokenArgType.DAMAGE_CLIP)
            {
                return;
            }

            // A cut or clip type with nothing after it keeps Filters, target and type but leaves
            // the value null.
            if (targetExpIndex + 2 >= _exprList.Count)
            {
                return;
            }

            CutOrClippingValue = _exprList[targetExpIndex + 2];
            // The range is optional. With the target at 0 and four expressions, index 3 becomes
            // ClippingRange.
            if (targetExpIndex + 3 < _exprList.Count)
                ClippingRange = _exprList[targetExpIndex + 3];
        }


        /// <summary>
        /// Returns true only when the first token is an argument token listed in
        /// LEGAL_BARRIER_TARGET_ARGS. Otherwise target stays NONE and the result is false.
        /// </summary>
        private bool IsLegalBarrierTarget(AIPolishConvertedExpression arg, out AIScriptTokenArgType target)
        {
            target = AIScriptTokenArgType.NONE;

            if (arg.tokenList != null && 0 < arg.tokenList.Count)
            {
                AIScriptTokenBase tok = arg.tokenList[0];

                if (tok is AIScriptArgumentToken)
                {
                    AIScriptTokenArgType argType = (tok as AIScriptArgumentToken).ArgumentType;

                    if (LEGAL_BARRIER_TARGET_ARGS.Contains(argType))
                    {
                        target = argType;
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
