/*
 * Yields the cards whose SkillApplyInformation.IsGuard matches the constructor's operator. "="
 * keeps guard cards and "!=" keeps the rest.
 */
using Wizard;
using Wizard.Battle;
using System.Collections.Generic;

public class SkillAbilityGuardFilter : ISkillCardFilter
{
    private readonly string _parameterOptionText;

    public SkillAbilityGuardFilter(string optionText)
    {
        _parameterOptionText = optionText;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        bool hasGuard;

        if (_parameterOptionText == "=")
        {
            hasGuard = true;
        }
        else if (_parameterOptionText == "!=")
        {
            hasGuard = false;
        }
        else
        {
            // An unknown or null operator produces an empty sequence instead of an error. As with
            // any iterator, this is decided on the first MoveNext, not at construction.
            yield break;
        }


        foreach (var card in cards)
        {
            if (card.SkillApplyInformation.IsGuard == hasGuard)
            {
                yield return (card);
            }
        }
    }
}
