/*
 * Lazily yields only the cards whose HasWhenAttack flag is set, keeping input order. The option
 * argument is unused.
 */
using Wizard;
using Wizard.Battle;
using System.Collections.Generic;

public class SkillAbilityWhenAttackFilter : ISkillCardFilter
{
    public SkillAbilityWhenAttackFilter()
    { }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        foreach (var card in cards)
        {
            if (card.HasWhenAttack)
            {
                yield return (card);
            }
        }
    }
}
