/*
 * Removes cards whose BaseParameter.BaseCardId repeats that of an earlier card, using
 * BaseCardIDComp as the equality rule for Distinct. The first card seen for each base ID is the
 * one kept.
 */
namespace Wizard {
    using Wizard.Battle;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class BaseCardIDComp : EqualityComparer<IReadOnlyBattleCardInfo>
    {
        public override bool Equals(IReadOnlyBattleCardInfo x, IReadOnlyBattleCardInfo y)
        {
            // The same object short-circuits to equal before any BaseParameter lookup.
            if (System.Object.ReferenceEquals(x, y))
            {
                return true;
            }

            // 基本IDが同じならTrue
            if (x.BaseParameter.BaseCardId == y.BaseParameter.BaseCardId)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode(IReadOnlyBattleCardInfo obj)
        {
            // Using the base ID as the hash keeps it consistent with Equals, so cards with equal
            // IDs always meet in the same bucket.
            return obj.BaseParameter.BaseCardId;
        }
    }

    /// <summary>
    ///  基本IDで重複を排除するフィルター（種族カードと融合カードである とか、進化前カードと進化後である）
    /// </summary>
    public class SkillUniqueBaseCardIDCardFilter : ISkillCardFilter
    {

        public SkillUniqueBaseCardIDCardFilter()
        {
        }


        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {

            // Distinct is deferred, and a fresh comparer is made on each call; the comparer holds
            // no state.
            return cards.Distinct(new BaseCardIDComp());
        }
    }
}
