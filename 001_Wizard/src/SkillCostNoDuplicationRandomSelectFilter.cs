/*
 * Randomly picks up to a requested number of cards so that no two picked cards share a base cost.
 * The instance Filtering evaluates the count text through SkillOptionValue, orders candidates by
 * Index, and lazily yields picks. After each pick it removes every card with that card's cost.
 * Because the method yields lazily, Count is refreshed only once the result is enumerated. The
 * static overload does the same work eagerly, using a manager supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillCostNoDuplicationRandomSelectFilter : ISkillSelectFilter
{
    private readonly string _contText;
    /// <summary>
    /// 選択するカードの枚数
    /// </summary> 
    private int _count;

    public SkillCostNoDuplicationRandomSelectFilter(string randomCountText)
    {
        _contText = randomCountText;
    }

    public int CalcCount(SkillOptionValue option)
    {
        return option.ParseInt( _contText );
    }

    public int Count { get { return _count; } }

    public IEnumerable<BattleCardBase> Filtering(IEnumerable<BattleCardBase> cards, SkillOptionValue option, SkillConditionCheckerOption checkerOption)
    {
        _count = CalcCount(option);

        // Sorting by Index fixes the list order, so a given random draw maps to the same card
        // whatever order the caller passed.
        cards = cards.OrderBy(x => x.Index);

        var cardList = cards.ToList();
        var battleMgr = BattleMgrBase.GetIns();

        _count = Math.Min(_count, cardList.Count);
        for (var i = 0; i < _count; ++i)
        {
            // Dropping whole cost groups can empty the list before _count picks are made. For
            // example, costs [2,2,2] with a count of 2 yield one card while Count still reads 2.
            if (cardList.Count > 0)
            {
                // When random draw is off, the lowest-Index remaining card is taken.
                var index = BattleMgrBase.IsRandomDraw ? battleMgr.StableRandom(cardList.Count) : 0;
                var card = cardList[index];
                // The picked card shares its own cost, so this also removes it from the list.
                cardList = cardList.Where( c => c.Card.BaseParameter.Cost != card.BaseParameter.Cost ).ToList();
                yield return card;
            }
        }
    }
    /// <summary>
    /// 重複なしで取得した対象たちからランダム
    /// </summary>
    public static IEnumerable<BattleCardBase> Filtering(int selectCount, IEnumerable<BattleCardBase> cards, BattleMgrBase battleMgr)
    {
        cards = cards.OrderBy(x => x.Index);

        var cardList = cards.ToList();
        List<BattleCardBase> targets = new List<BattleCardBase>();
        int _count = Math.Min(selectCount, cardList.Count);
        for (var i = 0; i < _count; ++i)
        {
            if (cardList.Count > 0)
            {
                // Unlike the instance method, this always draws randomly and ignores IsRandomDraw.
                int index = battleMgr.StableRandom(cardList.Count);
                var card = cardList[index];
                cardList = cardList.Where(c => c.Card.BaseParameter.Cost != card.BaseParameter.Cost).ToList();
                targets.Add(card);
            }
        }

        return targets;
    }

}
