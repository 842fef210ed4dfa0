/*
 * Projects each card to a count from its DamagedCounter. The constructor option decides the flag
 * passed to GetDamageCount.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillParameterSelectDamageCount : ISkillParameterSelectFilter
{
    private readonly string _option = string.Empty;
    public SkillParameterSelectDamageCount(string option)
    {
        _option = option;
    }

    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        // The flag is true only when the option equals the string form of ContentKeyword.self.
        return cardInfos.Select(c => c.DamagedCounter.GetDamageCount(_option == SkillFilterCreator.ContentKeyword.self.ToStringCustom()));
    }
}
