/*
 * Projects each card to its current AttackableCount, lazily, in input order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillParameterSelectAttackCountFilter : ISkillParameterSelectFilter
{
    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        return cardInfos.Select(c => c.AttackableCount);
    }
}
