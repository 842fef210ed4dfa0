/*
 * Passes candidates through unchanged and keeps the count text for CalcCount, with special
 * handling for the value "empty_handed".
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle;


public class SkillUserSelectFilter : ISkillSelectFilter
{
    public bool IsEmptyHanded = false;
    private readonly string _context = string.Empty;
    private readonly string EMPTY_HANDED = "empty_handed";

    public SkillUserSelectFilter(string value)
    {
        // For "empty_handed" the flag is set and the count text becomes "1", so CalcCount parses
        // 1.
        IsEmptyHanded = (value == EMPTY_HANDED);
        _context = value;
        if (IsEmptyHanded)
        {
            _context = "1";
        }
    }

    public int CalcCount(SkillOptionValue option)
    {
        return option.ParseInt(_context);
    }

    public IEnumerable<BattleCardBase> Filtering(IEnumerable<BattleCardBase> cards, SkillOptionValue option, SkillConditionCheckerOption checkerOption)
    {
        return cards;
    }
}
