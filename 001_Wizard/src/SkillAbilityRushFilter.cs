/*
 * Yields the cards whose SkillApplyInformation.IsRush matches the constructor's operator. "="
 * keeps rush cards and "!=" keeps non-rush cards.
 */
using Wizard;
using Wizard.Battle;
using System.Collections.Generic;

public class SkillAbilityRushFilter : ISkillCardFilter
{
    private readonly string _parameterOptionText;

    public SkillAbilityRushFilter(string op)
    {
        this._parameterOptionText = op;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        bool hasRush;

        if (this._parameterOptionText == "=")
        {
            hasRush = true;
        }
        else if (this._parameterOptionText == "!=")
        {
            hasRush = false;
        }
        else
        {
            // Any operator other than exactly "=" or "!=" yields nothing. The comparison is case-
            // and whitespace-sensitive and happens lazily on enumeration.
            yield break;
        }


        foreach (var card in cards)
        {
            if (card.SkillApplyInformation.IsRush == hasRush)
            {
                yield return (card);
            }
        }
    }
}
