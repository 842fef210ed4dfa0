/*
 * Parses an evolve-triggered banish effect into filters for the evolving card, filters for the
 * cards to banish and a trailing select type. Only parsing happens here.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIEvoBanish : AIScriptArgumentExpressions
    {
        public List<AIScriptTokenBase> EvoTargetFilters { get; private set; }
        public List<AIScriptTokenBase> BanishTargetFilters { get; private set; }

        public AIScriptTokenArgType SelectType { get; private set; }

        const int SELECT_TYPE_ARG_INDEX = 1;

        public AIEvoBanish(string text)
            : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            AIScriptTokenArgType checkArgType;

            // The first expression must be a marker that IsFirstFiltersEnd accepts; without it, or
            // without a second marker after it, both filter lists stay null.
            if (!IsFirstFiltersEnd(_exprList[0], AIScriptArgumentExpressions.INIT_FILTERS, out checkArgType))
            {
                return;
            }

            int idx = -1;

            for (int i = 1; i < _exprList.Count; i++)
            {
                if (IsFirstFiltersEnd(_exprList[i], AIScriptArgumentExpressions.INIT_FILTERS, out checkArgType))
                {
                    idx = i;
                    break;
                }
            }

            if (idx <= 0)
            {
                return;
            }

            EvoTargetFilters = GetFilters(_exprList.GetRange(0, idx));

            // Example with [marker, e, marker, b, select]: evolve filters are indexes 0 and 1,
            // banish filters indexes 2 and 3, and the select type is index 4.
            BanishTargetFilters = GetFilters(_exprList.GetRange(idx, _exprList.Count - idx - 1));

            AIPolishConvertedExpression selectType = _exprList[_exprList.Count - 1];
            // An unrecognised select type leaves SelectType at its default, with no fallback.
            if (IsLegalSelectType(selectType, out checkArgType))
            {
                SelectType = checkArgType;
            }
        }
    }

} 
