/*
 * Lazily yields, in input order, only the cards whose HasSkillDestroyWhiteRitual flag is set. The
 * option argument is never read.
 */
using Wizard;
using Wizard.Battle;
using System.Collections.Generic;

public class SkillAbilityDestroyWhiteRitualFilter : ISkillCardFilter
{
    public SkillAbilityDestroyWhiteRitualFilter()
    { }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        foreach (var card in cards) 
        {
            if(card.HasSkillDestroyWhiteRitual)
            {
                yield return (card);
            }
        }
    }
}
