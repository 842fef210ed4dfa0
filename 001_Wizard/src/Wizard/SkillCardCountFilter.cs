/*
 * Offers two counting helpers: SkillCardCountFilter reduces a card sequence to its size, and
 * SkillCardLimitUpperCountFilter clamps such a count to an upper bound parsed from text.
 */
namespace Wizard {
    using Wizard.Battle;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// カードの枚数を数えて返す。
    /// </summary>
    public class SkillCardCountFilter
    {
        public SkillCardCountFilter()
        {
        }

        public int Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards)
        {
            // Count() enumerates the sequence, so any deferred filters feeding it run at this
            // point.
            return cards.Count();
        }
    }

    /// <summary>
    /// カードの枚数に上限を付与する
    /// </summary>
    public class SkillCardLimitUpperCountFilter : ISkillCardCountExtensionsFilter
    {
        int _limmitUpperCount = 0;

        public SkillCardLimitUpperCountFilter(string limitUpperCount)
        {
            // int.Parse throws on non-numeric or null text, so a bad limit fails when the filter
            // is built.
            this._limmitUpperCount = int.Parse(limitUpperCount);
        }

        public int Filtering(int count)
        {
            // Example: with a limit of 3, a count of 5 becomes 3 and a count of 2 stays 2.
            return Math.Min(count, this._limmitUpperCount);
        }
    }
}
