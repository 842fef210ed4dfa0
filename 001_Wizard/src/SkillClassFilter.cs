/*
 * Lazily keeps only the cards whose IsClass flag is set; the option argument is not read.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// Keeps leaders (class cards).
/// </summary>
public class SkillClassFilter : ISkillCardFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        return cards.Where(c => c.IsClass);
    }
}
