/*
 * Projects each card to the Cost in its BaseParameter, not its current cost.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillParameterSelectBaseCostFilter : ISkillParameterSelectFilter
{
    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        return cardInfos.Select(c => c.BaseParameter.Cost);
    }
}
