/*
 * Yields the cards whose SkillApplyInformation.IsSneak matches the operator passed to the
 * constructor. "=" keeps sneak cards and "!=" keeps the others.
 */
using Wizard;
using Wizard.Battle;
using System.Collections.Generic;

public class SkillAbilitySneakFilter : ISkillCardFilter
{
    private readonly string _parameterText;
    private readonly string _parameterOptionText;

    public SkillAbilitySneakFilter(string optionText)
    {
        _parameterOptionText = optionText;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        bool hasSneak;

        if (_parameterOptionText == "=")
        {
            hasSneak = true;
        }
        else if (_parameterOptionText == "!=")
        {
            hasSneak = false;
        }
        else
        {
            // Unknown operator text yields an empty result rather than throwing. This is checked
            // only once enumeration starts.
            yield break;
        }


        foreach (var card in cards)
        {
            if (card.SkillApplyInformation.IsSneak == hasSneak)
            {
                yield return (card);
            }
        }
    }
}
