/*
 * Passes every candidate through unchanged and returns -1 from CalcCount instead of a card count.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle;

public class SkillSelectAllFilter : ISkillSelectFilter
{
    public int CalcCount(SkillOptionValue option)
    {
        return -1;
    }
    public IEnumerable<BattleCardBase> Filtering(IEnumerable<BattleCardBase> cards, SkillOptionValue option, SkillConditionCheckerOption checkerOption)
    {
        return cards;
    }
}
