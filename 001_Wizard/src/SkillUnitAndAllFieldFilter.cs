/*
 * Card filter that keeps the cards that are followers or amulets and preserves their input order.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// Keeps followers and every amulet.
/// </summary>
public class SkillUnitAndAllFieldFilter : ISkillCardFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        return cards.Where(c => c.IsUnit || c.IsField);
    }
}
