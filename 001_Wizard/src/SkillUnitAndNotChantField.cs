/*
 * Keeps units, plus fields that are not chant fields, so chant fields are the only fields dropped.
 * The query is deferred.
 */
using Wizard.Battle;
using System.Collections.Generic;
using System.Linq;

public class SkillUnitAndNotChantField : ISkillCardFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        return cards.Where((IReadOnlyBattleCardInfo c) => { return c.IsUnit || (c.IsField && !c.IsChantField); });
    }
}
