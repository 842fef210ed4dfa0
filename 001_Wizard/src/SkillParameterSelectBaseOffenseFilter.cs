/*
 * Projects each card to the Atk in its BaseParameter, not its current attack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillParameterSelectBaseOffenseFilter : ISkillParameterSelectFilter
{
    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        return cardInfos.Select(c => c.BaseParameter.Atk);
    }
}
