/*
 * Projects each card to the BuffCount held in its SkillApplyInformation, lazily, in input order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillParameterSelectBuffCountFilter : ISkillParameterSelectFilter
{
    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        return cardInfos.Select(c => c.SkillApplyInformation.BuffCount);
    }
}
