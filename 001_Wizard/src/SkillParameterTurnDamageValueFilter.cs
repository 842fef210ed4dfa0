/*
 * Four filters that turn a "target:offset" option into arguments for per-turn damage and heal
 * lookups on each card's SkillApplyInformation. Every constructor parses the option the same way.
 * Each Filtering lazily projects every card to a damage value, damage count, heal value or heal
 * count, passing the card itself along with the target and offset. The classes differ only in
 * which lookup method they call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillParameterTurnDamageValueFilter : ISkillParameterSelectFilter
{
    protected readonly int turnOffset;
    protected readonly string target = string.Empty;
    public SkillParameterTurnDamageValueFilter(string option)
    {
        var options = option.Split(':');
        // Only exactly two parts are accepted. "abc:2" gives target "abc" and offset 2, while
        // "abc" or "a:b:c" keep the empty target and an offset of 0.
        if (options.Count() == 2)
        {
            target = options[0];
            // A non-numeric offset part leaves turnOffset at 0.
            int.TryParse(options[1], out turnOffset);
        }
    }

    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        // Select is lazy, so each lookup runs only when the result is enumerated.
        return cardInfos.Select(c => c.SkillApplyInformation.GetSpecificTurnDamageValue(c, target, turnOffset));
    }
}

/// <summary>
/// Parses its option exactly like the damage value filter, but asks for the damage count instead.
/// </summary>
public class SkillParameterTurnDamageCountFilter : ISkillParameterSelectFilter
{
    protected readonly int turnOffset;
    protected readonly string target = string.Empty;
    public SkillParameterTurnDamageCountFilter(string option)
    {
        var options = option.Split(':');
        if (options.Count() == 2)
        {
            target = options[0];
            int.TryParse(options[1], out turnOffset);
        }
    }

    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        return cardInfos.Select(c => c.SkillApplyInformation.GetSpecificTurnDamageCount(c, target, turnOffset));
    }
}

/// <summary>
/// Same option parsing as the damage filters, applied to the per-turn heal value.
/// </summary>
public class SkillParameterTurnHealValueFilter : ISkillParameterSelectFilter
{
    protected readonly int turnOffset;
    protected readonly string target = string.Empty;
    public SkillParameterTurnHealValueFilter(string option)
    {
        var options = option.Split(':');
        if (options.Count() == 2)
        {
            target = options[0];
            int.TryParse(options[1], out turnOffset);
        }
    }

    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        return cardInfos.Select(c => c.SkillApplyInformation.GetSpecificTurnHealValue(c, target, turnOffset));
    }
}

/// <summary>
/// Same option parsing again, applied to the per-turn heal count.
/// </summary>
public class SkillParameterTurnHealCountFilter : ISkillParameterSelectFilter
{
    protected readonly int turnOffset;
    protected readonly string target = string.Empty;
    public SkillParameterTurnHealCountFilter(string option)
    {
        var options = option.Split(':');
        if (options.Count() == 2)
        {
            target = options[0];
            int.TryParse(options[1], out turnOffset);
        }
    }

    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        return cardInfos.Select(c => c.SkillApplyInformation.GetSpecificTurnHealCount(c, target, turnOffset));
    }
}
