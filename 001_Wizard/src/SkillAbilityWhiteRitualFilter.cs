/*
 * Lazily yields only the cards whose Tribe is exactly CardBasePrm.TribeType.WHITE_RITUAL, keeping
 * input order. The option argument is ignored.
 */
using Wizard;
using Wizard.Battle;
using System.Collections.Generic;

public class SkillAbilityWhiteRitualFilter : ISkillCardFilter
{
    public SkillAbilityWhiteRitualFilter()
    { }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        foreach (var card in cards)
        {
            if (card.Tribe == CardBasePrm.TribeType.WHITE_RITUAL)
            {
                yield return (card);
            }
        }
    }
}
