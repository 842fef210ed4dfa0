/*
 * Keeps cards whose IsEvolution equals the flag given at construction: true keeps evolved cards,
 * false keeps the others. The query runs lazily.
 */
using Wizard.Battle;
using System.Collections.Generic;
using System.Linq;

public class SkillEvolutionCardFilter : ISkillCardFilter
{
    public readonly bool _isEvolution;

    public SkillEvolutionCardFilter(bool isEvolution)
    {
        this._isEvolution = isEvolution;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        return cards.Where((IReadOnlyBattleCardInfo c) => { return c.IsEvolution == this._isEvolution; });
    }
}
