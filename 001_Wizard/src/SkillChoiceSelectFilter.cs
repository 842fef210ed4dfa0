/*
 * Passes every candidate through unchanged and only tracks how many cards to choose. The
 * constructor seeds Count from the count text, and each Filtering call overwrites it with the
 * value evaluated through SkillOptionValue.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle;

public class SkillChoiceSelectFilter : ISkillSelectFilter
{
    private readonly string _context;

    /// <summary>
    /// 選択するカードの枚数
    /// </summary>
    private int _count = 1;

    public SkillChoiceSelectFilter(string countText)
    {
        _context = countText;
        
        var result = int.TryParse(_context, out _count);
        // TryParse writes 0 on failure, so this restores the default of 1.
        _count = result ? _count : 1;
    }

    public int Count { get { return _count; } }

    public int CalcCount(SkillOptionValue option)
    {
        return option.ParseInt(_context);
    }

    public IEnumerable<BattleCardBase> Filtering(IEnumerable<BattleCardBase> cards, SkillOptionValue option, SkillConditionCheckerOption checkerOption)
    {
        _count = CalcCount(option);

        return cards;
    }
}
