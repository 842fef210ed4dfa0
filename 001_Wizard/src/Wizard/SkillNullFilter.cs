namespace Wizard
{
    using System.Collections.Generic;
    using Wizard.Battle;

    /// <summary>
    /// Keeps every card: the card filter of a target text that names no card type.
    /// </summary>
    public class SkillNullFilter : ISkillCardFilter
    {
        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            return cards;
        }
    }
}
