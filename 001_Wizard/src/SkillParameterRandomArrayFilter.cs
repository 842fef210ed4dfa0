/*
 * Maps each card to one entry of its SkillRandomArray, at the position parsed from the option
 * text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillParameterRandomArrayFilter : ISkillParameterSelectFilter
{
    protected readonly int index;
    public SkillParameterRandomArrayFilter(string option)
    {
        // Unparseable text leaves index at 0, which selects the first entry.
        int.TryParse(option, out index);
    }

    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        return cardInfos.Select(c => c.SkillApplyInformation.SkillRandomArray[index]);
    }
}
