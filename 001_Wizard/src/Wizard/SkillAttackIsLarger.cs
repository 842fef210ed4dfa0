/*
 * Keeps cards whose Atk is strictly greater than Life. For example, Atk 4 with Life 3 is kept,
 * while Atk 3 with Life 3 is dropped. The query is deferred.
 */
namespace Wizard {
    using Wizard.Battle;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 攻撃力がライフより大きい
    /// </summary>
    public class SkillAttackIsLarger : ISkillCardFilter
    {
        public SkillAttackIsLarger()
        {
        }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            return cards.Where((s) =>
            {
                return s.Atk > s.Life;
            });
        }
    }
}
