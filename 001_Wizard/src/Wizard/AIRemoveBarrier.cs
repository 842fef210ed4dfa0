/*
 * Reads a barrier-removal argument into Timing, Filters, BarrierType and the optional cut or
 * clipping expressions. InitExpressions first resets every property. It then looks for the first
 * expression that starts with a legal timing token. Everything before that index becomes the
 * filter list, and the expression right after it names the barrier type. Only damage-cut and
 * damage-clip barriers go on to read one or two value expressions after the type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    // 除去時	(#基本ターゲットArg#) : 戦場: ([戦場で対象から選択する])の防御を取り除く
    // This doesn't actually perform the barrier removal, just gathers information on it.正確には除去を行わない。
    public class AIRemoveBarrier : AIScriptArgumentExpressions
    {

        /// <summary>
        /// These timings mark the split between the filter expressions before them and the barrier
        /// arguments after them.
        /// </summary>
        private readonly AIScriptTokenArgType[] LEGAL_TIMING_ARGS = new AIScriptTokenArgType[] { AIScriptTokenArgType.WHEN_DESTROY, AIScriptTokenArgType.WHEN_DAMAGED };

        public AIScriptTokenArgType Timing
        {
            get;
            private set;
        }

        public List<AIScriptTokenBase> Filters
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

        public AIRemoveBarrier(string text) : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

			// Resetting first means every early return below leaves NONE or null in each property
			// it did not reach.
			Timing = AIScriptTokenArgType.NONE;
            Filters = null;
            BarrierType = AIScriptTokenArgType.NONE;
			CutOrClippingValue = null;
			ClippingRange = null;

			// Four expressions is the smallest shape read here: at least one filter, the timing,
			// the barrier type and a value.
			if (_exprList.Count < 4)
            {
                return;
            }

            int timingExpIndex = -1;
            AIScriptTokenArgType timing;
            for (int i = 0; i < _exprList.Count; i++)
            {
                timing = AIScriptTokenArgType.NONE;

                if (IsLegalTiming(_exprList[i], out timing))
                {
                    timingExpIndex = i;
                    Timing = timing;
                    break;
                }
            }

            // -1 means no timing was found, and 0 means no filter comes before it. Both cases stop
            // with Filters null, though at index 0 Timing keeps the value just found.
            if (timingExpIndex <= 0)
            {
                return;
            }

            // The timing must be followed by at least a type and a value. For example, with five
            // expressions and the timing at index 3, 3 + 2 = 5 is out of range and parsing stops.
            if (timingExpIndex + 2 >= _exprList.Count)
            {
                return;
            }

            Filters = GetFilters(_exprList.GetRange(0, timingExpIndex));

            AIPolishConvertedExpression barrierArg = _exprList[timingExpIndex + 1];

            if (barrierArg.tokenList != null && 0 < barrierArg.tokenList.Count)
            {
                AIScriptTokenBase tok = barrierArg.tokenList[0];
                if (tok is AIScriptArgumentToken)
                {
                    BarrierType = (tok as AIScriptArgumentToken).ArgumentType;
                }
            }

            // Other barrier types end parsing here and leave both value expressions null.
            if (BarrierType != AIScriptTokenArgType.DAMAGE_CUT && BarrierType != AIScriptTokenArgType.DAMAGE_CLIP)
            {
                return;
            }

			CutOrClippingValue = _exprList[timingExpIndex + 2];
			// The range is optional. With the timing at 1 and five expressions, index 4 becomes
			// ClippingRange; with only four expressions it stays null.
			if (timingExpIndex + 3 < _exprList.Count)
				ClippingRange = _exprList[timingExpIndex + 3];

		}

        /// <summary>
        /// Returns true only when the first token of the expression is an argument token listed in
        /// LEGAL_TIMING_ARGS. A null or empty token list returns false with timing left as NONE.
        /// </summary>
        private bool IsLegalTiming(AIPolishConvertedExpression arg, out AIScriptTokenArgType timing)
        {
            timing = AIScriptTokenArgType.NONE;

            if (arg.tokenList != null && 0 < arg.tokenList.Count)
            {
                AIScriptTokenBase tok = arg.tokenList[0];

                if (tok is AIScriptArgumentToken)
                {
                    AIScriptTokenArgType argType = (tok as AIScriptArgumentToken).ArgumentType;

                    if (LEGAL_TIMING_ARGS.Contains(argType))
                    {
                        timing = argType;
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
