/*
 * Treats every expression as a filter and applies the filters to candidate cards.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIFiltersOnlyArgument : AIScriptArgumentExpressions
    {
        public List<AIScriptTokenBase> Filters { get; private set; }

        public AIFiltersOnlyArgument(string text)
            : base(text)
        { }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            Filters = GetFilters(_exprList);
        }

        public List<AIVirtualCard> GetFilteredCards(AIVirtualCard tagOwner, AIVirtualField field, List<AIVirtualCard> candidates)
        {
            // Filters the given candidates on the field's best play pattern, not one supplied by
            // the caller.
            return field.MultipleFiltering(candidates, Filters, tagOwner, field.BestPlayPtn);
        }

    }

} 
