/*
 * Yields the cards whose SkillApplyInformation.IsQuick matches the constructor's operator. "="
 * keeps quick cards and "!=" keeps the rest.
 */
using Wizard;
using Wizard.Battle;
using System.Collections.Generic;

public class SkillAbilityQuickFilter : ISkillCardFilter
{
    private readonly string _parameterOptionText;

    public SkillAbilityQuickFilter(string op)
    {
        this._parameterOptionText = op;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        bool hasQuick;

        if (this._parameterOptionText == "=")
        {
            hasQuick = true;
        }
        else if (this._parameterOptionText == "!=")
        {
            hasQuick = false;
        }
        else
        {
            // Unrecognised operator text, null included, ends the sequence empty. Since this is an
            // iterator, nothing is checked until the caller enumerates.
            yield break;
        }

        foreach (var card in cards)
        {
            if (card.SkillApplyInformation.IsQuick == hasQuick)
            {
                yield return (card);
            }
        }
    }
}
