/*
 * Keeps cards whose Life is strictly greater than Atk; Life 5 with Atk 2 passes. Cards with equal
 * stats pass neither this filter nor SkillAttackIsLarger.
 */
namespace Wizard {
    using Wizard.Battle;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// ライフが攻撃力より大きい
    /// </summary>
    public class SkillLifeIsLarger : ISkillCardFilter
    {
        public SkillLifeIsLarger()
        {
        }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            return cards.Where((s) =>
            {
                return s.Life > s.Atk;
            });
        }
    }
}
