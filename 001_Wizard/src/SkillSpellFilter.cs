/*
 * Card filter that keeps only spell cards and preserves their input order.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// Keeps spells.
/// </summary>
public class SkillSpellFilter : ISkillCardFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        return cards.Where(c => c.IsSpell);
    }
}
