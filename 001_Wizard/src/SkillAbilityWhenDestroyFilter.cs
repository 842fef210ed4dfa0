/*
 * Lazily yields only the cards whose HasSkillWhenDestroy flag is set, in input order. The option
 * argument is unused.
 */
using Wizard;
using Wizard.Battle;
using System.Collections.Generic;

public class SkillAbilityWhenDestroyFilter : ISkillCardFilter 
{
    public SkillAbilityWhenDestroyFilter()
    { }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        foreach (var card in cards)
        {
            if (card.HasSkillWhenDestroy)
            {
                yield return (card);
            }
        }
    }
}
