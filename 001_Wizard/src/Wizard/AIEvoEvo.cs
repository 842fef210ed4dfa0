/*
 * Parses an evolve effect triggered by an evolve into filters for the triggering card, filters for
 * the card to evolve and a trailing select type. Only parsing happens here.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIEvoEvo : AIScriptArgumentExpressions
    {
        public List<AIScriptTokenBase> EvoTriggerFilters { get; private set; }
        public List<AIScriptTokenBase> EvoTargetFilters { get; private set; }

        public AIScriptTokenArgType SelectType { get; private set; }

        const int SELECT_TYPE_ARG_INDEX = 1;

        public AIEvoEvo(string text)
            : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            AIScriptTokenArgType checkArgType;

            // Parsing needs a marker at index 0 and a second marker later; otherwise both filter
            // lists stay null.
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

            EvoTriggerFilters = GetFilters(_exprList.GetRange(0, idx));

            // With [marker, t, marker, e, select], trigger filters are indexes 0 and 1, target
            // filters indexes 2 and 3, and index 4 is the select type.
            EvoTargetFilters = GetFilters(_exprList.GetRange(idx, _exprList.Count - idx - 1));

            AIPolishConvertedExpression selectType = _exprList[_exprList.Count - 1];
            // SelectType keeps its default when the last expression is not a legal select type.
            if (IsLegalSelectType(selectType, out checkArgType))
            {
                SelectType = checkArgType;
            }

        }



    }

} 
