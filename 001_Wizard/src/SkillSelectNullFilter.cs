/*
 * Returns an empty sequence whatever the candidates or options are, and returns -1 from CalcCount.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillSelectNullFilter : ISkillSelectFilter
{
    public int CalcCount(SkillOptionValue option)
    {
        return -1;
    }

    public IEnumerable<BattleCardBase> Filtering(
        IEnumerable<BattleCardBase> cards,
        SkillOptionValue option,
        SkillConditionCheckerOption checkerOption)
    {
        return Enumerable.Empty<BattleCardBase>();
    }
}
