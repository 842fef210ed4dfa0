/*
 * Parses a break-triggered damage effect into filters for the breaking card, filters for damage
 * targets, a select type and a damage expression. Only parsing happens here; callers read the
 * results through the public properties.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIBreakDamage : AIScriptArgumentExpressions
    {
        const int DAMAGE_OFFSET = 1;
        const int SELECT_TYPE_OFFSET = 2;

        public AIBreakDamage(string text)
            : base(text)
        { }

        public List<AIScriptTokenBase> BreakFilters { get; private set; }
        public List<AIScriptTokenBase> TargetFilters { get; private set; }
        public AIScriptTokenArgType SelectType { get; private set; }
        public AIPolishConvertedExpression Damage { get; private set; }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // Any early return leaves all four properties unset, so null filter lists and the
            // default select type mark an unparsed effect.
            if (_exprList.Count <= 3)
                return;

            AIScriptTokenArgType checkArgType = AIScriptTokenArgType.NONE;

            // The first expression has to be a marker that IsFirstFiltersEnd accepts; the next
            // marker found from index 1 on starts the target filters.
            if (!IsFirstFiltersEnd(_exprList[0], INIT_FILTERS, out checkArgType))
                return;


            int first_end_filter_index = -1;

            int i;
            for (i = 1; i < _exprList.Count; i++)
            {
                if (IsFirstFiltersEnd(_exprList[i], INIT_FILTERS, out checkArgType))
                {
                    first_end_filter_index = i;
                    break;
                }
            }

            if (first_end_filter_index <= 0)
                return;

            BreakFilters = GetFilters(_exprList.GetRange(0, first_end_filter_index));
            // Example with [marker, b, marker, t, select, damage]: break filters are indexes 0 and
            // 1, target filters run from index 2 for 6 - 2 - 2 = 2 expressions, the select type is
            // index 4 and damage index 5.
            TargetFilters = GetFilters(_exprList.GetRange(first_end_filter_index, _exprList.Count - SELECT_TYPE_OFFSET - first_end_filter_index));

            AIPolishConvertedExpression selectTarget = _exprList[_exprList.Count - SELECT_TYPE_OFFSET];

            AIScriptTokenArgType argType = AIScriptTokenArgType.NONE;
            if (!IsLegalSelectType(selectTarget, out argType))
            {
                // An unrecognised select type falls back to hitting all targets.
                SelectType = AIScriptTokenArgType.ALL_SELECT;
            }
            else
            {
                SelectType = argType;
            }

            Damage = _exprList[_exprList.Count - 1];

        }

    }
} 
