/*
 * Returns the single card recorded at a fixed position in the checker option's SelectedCards,
 * ignoring the candidate cards passed in. CalcCount always reports 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle;

public class SkillSelectIndexFilter : ISkillSelectFilter
{
    private readonly int _index;

    public SkillSelectIndexFilter(int index)
    {
        _index = index;
    }

    public int CalcCount(SkillOptionValue option)
    {
        return 1;
    }

    public IEnumerable<BattleCardBase> Filtering(IEnumerable<BattleCardBase> cards, SkillOptionValue option, SkillConditionCheckerOption checkerOption)
    {
        IEnumerable<BattleCardBase> result = new BattleCardBase[0];
        // A null or empty selection returns an empty array instead of indexing into the list.
        if (checkerOption.SelectedCards == null || checkerOption.SelectedCards.Count == 0) { return result; }//バグ発生予防

        result = new BattleCardBase[] { checkerOption.SelectedCards[_index].SelectCard };
        return result;
    }
}
