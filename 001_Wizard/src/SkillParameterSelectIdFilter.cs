/*
 * Projects each card to the BaseCardId in its BaseParameter, lazily, in input order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillParameterSelectIdFilter : ISkillParameterSelectFilter
{

    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        return cardInfos.Select(c => c.BaseParameter.BaseCardId);
    }
}
