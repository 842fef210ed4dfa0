/*
 * Projects each card to its SpellChargeCount, lazily and in the same order as the input.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillParameterSelectChargeCountFilter : ISkillParameterSelectFilter
{
    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        return cardInfos.Select(c => c.SpellChargeCount);
    }
}
