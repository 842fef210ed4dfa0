using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// Keeps amulets (field cards), counting ones as well.
/// </summary>
public class SkillFieldFilter : ISkillCardFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        return cards.Where(c => c.IsField);
    }
}
