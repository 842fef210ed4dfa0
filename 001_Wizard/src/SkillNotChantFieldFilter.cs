using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// Keeps amulets that do not count down.
/// </summary>
public class SkillNotChantFieldFilter : ISkillCardFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        return cards.Where(c => c.IsField && !c.IsChantField);
    }
}
