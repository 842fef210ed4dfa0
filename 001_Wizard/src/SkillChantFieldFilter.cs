/*
 * Lazily keeps only the cards whose IsChantField flag is set; the option argument is not read.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// Keeps countdown amulets.
/// </summary>
public class SkillChantFieldFilter : ISkillCardFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        return cards.Where(c => c.IsChantField);
    }
}
