/*
 * Yields the cards whose SkillApplyInformation.IsKiller matches the constructor's operator. "="
 * keeps killer cards and "!=" keeps the others.
 */
using Wizard;
using Wizard.Battle;
using System.Collections.Generic;

public class SkillAbilityKillerFilter : ISkillCardFilter
{
    private readonly string _parameterOptionText;

    public SkillAbilityKillerFilter(string op)
    {
        this._parameterOptionText = op;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        bool hasKiller;

        if (this._parameterOptionText == "=")
        {
            hasKiller = true;
        }
        else if (this._parameterOptionText == "!=")
        {
            hasKiller = false;
        }
        else
        {
            // Operator text other than "=" or "!=" yields no cards at all. The check runs lazily,
            // when enumeration begins.
            yield break;
        }

        foreach (var card in cards)
        {
            if (card.SkillApplyInformation.IsKiller == hasKiller)
            {
                yield return (card);
            }
        }
    }
}
