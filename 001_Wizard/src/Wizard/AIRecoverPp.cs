/*
 * Parses a recover-pp argument and evaluates its value on request. The last expression is the
 * value and every expression before it is a filter. The value is evaluated against the owner's own
 * field.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIRecoverPp : AIScriptArgumentExpressions
    {
        public List<AIScriptTokenBase> Filters
        {
            get;
            private set;
        }

        private const int ValueArgOffsetIndex = 1;
        private AIPolishConvertedExpression valueArg;

        public AIRecoverPp(string text) : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            int length = _exprList.Count;
            // With zero or one expression nothing is set, so Filters stays null and
            // GetRecoverPpValue returns 0.
            if (length < ValueArgOffsetIndex + 1)
            {
                return;
            }

            Filters = GetFilters(_exprList.GetRange(0, length - ValueArgOffsetIndex));

            valueArg = _exprList[length - ValueArgOffsetIndex];
        }
        public int GetRecoverPpValue(AIVirtualCard tagOwner, List<int> playPtn)
        {
            if (valueArg != null)
            {
                // The evaluated value is cast to int, using the owner's own field and its
                // ParamQuery.
                return (int)valueArg.EvalArg(tagOwner, playPtn,tagOwner.SelfField.ParamQuery,tagOwner.SelfField);
            }
            return 0;
        }
    }
}
