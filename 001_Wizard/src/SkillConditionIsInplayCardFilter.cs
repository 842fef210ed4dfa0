/*
 * Keeps cards whose IsInplay equals the flag fixed at construction, so true selects in-play cards
 * and false selects the rest. The Where query is deferred.
 */
using Wizard.Battle;
using System.Collections.Generic;
using System.Linq;

public class SkillConditionIsInplayCardFilter : ISkillCardFilter
{
    protected readonly bool _isInplay;

    public SkillConditionIsInplayCardFilter(bool isInplay)
    {
        this._isInplay = isInplay;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        return cards.Where((IReadOnlyBattleCardInfo c) => { return c.IsInplay == this._isInplay; });
    }
}
