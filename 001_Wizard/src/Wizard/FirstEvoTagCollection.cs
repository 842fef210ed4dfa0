/*
 * Decides whether evoTarget counts as a first evolution for the owner. The answer is true once a
 * tag whose condition holds carries an AIFiltersOnlyArgument whose filters match the target.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class FirstEvoTagCollection : TagCollection
    {
        public FirstEvoTagCollection() : base() { }
        public FirstEvoTagCollection(FirstEvoTagCollection param) : base(param) { }

        public bool IsFirstEvo(AIVirtualCard tagOwner, AIVirtualCard evoTarget, List<int> playPtn)
        {
            // Both cards must be non-null and alive, and the collection non-empty; otherwise the
            // answer is false.
            if (tagOwner == null || evoTarget == null || tagOwner.IsDead || evoTarget.IsDead || HasTag == false )
            {
                return false;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;


            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                {
                    // Tags with other argument types may pass their condition, but they can never
                    // make the answer true.
                    if (tag.ArgumentExpressions is AIFiltersOnlyArgument)
                    {
                        var filterArg = tag.ArgumentExpressions as AIFiltersOnlyArgument;
                        if (field.CheckMatchTargetFiltering(evoTarget, null, filterArg.Filters, playPtn, tagOwner))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
