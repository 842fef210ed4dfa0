/*
 * Picks the single card at a zero-based position fixed at construction, materialising the input
 * into a list first.
 */
namespace Wizard {
    using Wizard.Battle;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 指定した位置のカードを1枚だけ返す。
    /// </summary>
    public class SkillOnlyOneCardFilter : ISkillCardFilter
    {
        private int _index;

        public SkillOnlyOneCardFilter(int index)
        {
            _index = index;
        }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            var wk = cards.ToList();
            var result = new List<IReadOnlyBattleCardInfo>();

            // A negative or too-large index gives an empty list rather than throwing. For example,
            // index 2 on three cards returns the third card, but on two cards it returns nothing.
            if (_index < 0 || wk.Count <= _index)
            {
                return result;
            }

            // A null entry at the chosen position also yields an empty list.
            if (wk[_index] != null)
            {
                result.Add(wk[_index]);
            }
        
            return result;
        }
    }
}
