/*
 * Yields the cards whose SkillApplyInformation.IsDrain matches the operator given at construction.
 * "=" keeps drain cards and "!=" keeps non-drain cards.
 */
using Wizard;
using Wizard.Battle;
using System.Collections.Generic;

public class SkillAbilityDrainFilter : ISkillCardFilter
{
    private readonly string _parameterOptionText;

    public SkillAbilityDrainFilter(string op)
    {
        this._parameterOptionText = op;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        bool hasDrain;

        if (this._parameterOptionText == "=")
        {
            hasDrain = true;
        }
        else if (this._parameterOptionText == "!=")
        {
            hasDrain = false;
        }
        else
        {
            // Any other operator text, including null, yields nothing. Because this is an
            // iterator, the check runs when enumeration starts, not in the constructor.
            yield break;
        }


        foreach (var card in cards)
        {
            if (card.SkillApplyInformation.IsDrain == hasDrain)
            {
                yield return (card);
            }
        }
    }
}
