/*
 * Returns a new list holding just the final card of the input, or an empty list when the input has
 * no cards.
 */
namespace Wizard {
    using Wizard.Battle;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// カード最後尾を返す。
    /// </summary>
    public class SkillLastFilter : ISkillCardFilter
    {
        public SkillLastFilter()
        {
        }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            var result = new List<IReadOnlyBattleCardInfo>();

            // On a lazy sequence, Count() and Last() each enumerate it, so upstream deferred
            // filters run twice.
            if (cards.Count() > 0)
            {
                result.Add(cards.Last());
            }

            return result;
        }
    }

}
