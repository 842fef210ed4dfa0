/*
 * Base for filters that map each card to a value from its SkillGenericValueArray, at a position
 * parsed once in the constructor. Filtering casts each card to BattleCardBase and collects the
 * GetGenericValue results eagerly into a list. The random subclass draws a stable random number
 * bounded by the stored value. The fixed subclass returns the stored value itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle;

public abstract class SkillParameterSelectGenericValueFilter : ISkillParameterSelectFilter
{
    protected int _index;

    public IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos)
    {
        List<int> genericValues = new List<int>();
        foreach (var card in cardInfos)
        {
            var bt = card as BattleCardBase;
            genericValues.Add(GetGenericValue(bt));
        }
        return genericValues;
    }

    protected abstract int GetGenericValue(BattleCardBase card);

    protected SkillParameterSelectGenericValueFilter(string index)
    {
        // An empty string keeps _index at 0. Any other text goes to int.Parse, which throws on
        // non-numeric input.
        if (index != string.Empty)
        {
            _index = int.Parse(index);
        }
    }
}

public class SkillParameterSelectRandomGenericValueFilter : SkillParameterSelectGenericValueFilter
{
    public SkillParameterSelectRandomGenericValueFilter(string index) : base(index)
    {
    }

    protected override int GetGenericValue(BattleCardBase card)
    {
        int genericValue = card.SkillApplyInformation.SkillGenericValueArray[_index];
        // A stored value of 3 calls StableRandom(4). Zero or negative stored values return 0
        // without drawing.
        return genericValue > 0 ? card.SelfBattlePlayer.BattleMgr.StableRandom(genericValue + 1): 0;
    }
}

public class SkillParameterSelectFixedGenericValueFilter : SkillParameterSelectGenericValueFilter
{
    public SkillParameterSelectFixedGenericValueFilter(string index) : base(index)
    {
    }

    protected override int GetGenericValue(BattleCardBase card)
    {
        // Returns -1 when the array is null or _index falls outside it, for example an _index of 2
        // on a two-element array.
        if (card.SkillApplyInformation.SkillGenericValueArray != null && _index >= 0 && _index < card.SkillApplyInformation.SkillGenericValueArray.Length)
        {
            return card.SkillApplyInformation.SkillGenericValueArray[_index];
        }
        else
        {
            return -1;
        }
    }
}
