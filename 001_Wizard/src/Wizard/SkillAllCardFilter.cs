/*
 * Returns the incoming sequence object itself, not a copy. Callers therefore see later changes to
 * its source, and any deferred upstream filters still run on enumeration.
 */
namespace Wizard {
    using Wizard.Battle;
    using System.Collections.Generic;

    /// <summary>
    /// 全てのカード。特に変化しない。
    /// </summary>
    public class SkillAllCardFilter : ISkillCardFilter
    {
        public SkillAllCardFilter()
        {
        }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            return cards;
        }
    }
}
