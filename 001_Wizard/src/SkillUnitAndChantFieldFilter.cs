/*
 * Keeps cards that are units or chant fields through a deferred Where query; option is ignored.
 */
using Wizard.Battle;
using System.Collections.Generic;
using System.Linq;

public class SkillUnitAndChantFieldFilter : ISkillCardFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        return cards.Where((IReadOnlyBattleCardInfo c) => { return c.IsUnit || c.IsChantField; });
    }
}
