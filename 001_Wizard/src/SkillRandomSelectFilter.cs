/*
 * Picks a random subset of candidates without repeating a card. The instance Filtering evaluates
 * the count text through SkillOptionValue, orders cards by Index, and clamps the count to the
 * number of candidates. It then yields picks lazily, so Count changes only after enumeration
 * starts. Two static overloads serve callers that already know the count: one for battle cards
 * that always draws randomly, and a generic one that repeats picks unless isDistinct is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

public class SkillRandomSelectFilter : ISkillSelectFilter
{
    private readonly string _context;
    /// <summary>
    /// 選択するカードの枚数
    /// </summary>
    private int _count;

    public SkillRandomSelectFilter(string randomCountText)
    {
        _context = randomCountText;
    }

    public int CalcCount(SkillOptionValue option)
    {
        return option.ParseInt(_context);
    }

    /// <summary>
    /// Reports whether the count text contains a variable value, as judged by SkillOptionValue.
    /// </summary>
    public bool IsContainVariableValue()
    {
        return SkillOptionValue.IsContainVariableValue( _context );
    }

    /// <summary>
    /// Exposes the raw count text given to the constructor.
    /// </summary>
    public string Context
    {
        get
        {
            return _context;
        }
    }

    public int Count { get { return _count; } }

    public IEnumerable<BattleCardBase> Filtering(IEnumerable<BattleCardBase> cards, SkillOptionValue option, SkillConditionCheckerOption checkerOption)
    {
        _count = CalcCount(option);

        // Index ordering makes each random draw map to the same card regardless of input order.
        cards = cards.OrderBy(x => x.Index);

        var cardList = cards.ToList();
        var battleMgr = BattleMgrBase.GetIns();

        // Clamping keeps every pick in range: five requested from three cards yields three.
        _count = Math.Min(_count, cardList.Count);
        for (var i = 0; i < _count; ++i)
        {
            // When random draw is off, the first remaining card by Index is taken, so picks follow
            // Index order.
            var index = BattleMgrBase.IsRandomDraw ? battleMgr.StableRandom(cardList.Count) : 0;
            var card = cardList[index];
            // Removing the pick prevents it from being chosen again and shrinks the range for the
            // next draw.
            cardList.Remove(card);

            yield return card;
        }
    }

    /// <summary>
    /// 取得した対象たちからランダム
    /// </summary>
    public static IEnumerable<BattleCardBase> Filtering( int selectCount , IEnumerable<BattleCardBase> cards , BattleMgrBase battleMgr )
    {
        cards = cards.OrderBy(x => x.Index);

        var cardList = cards.ToList();
        List<BattleCardBase> targets = new List<BattleCardBase>();
        int _count = Math.Min(selectCount, cardList.Count);
        for (var i = 0; i < _count; ++i)
        {
            // This overload ignores IsRandomDraw and always draws from the given manager.
            int index = battleMgr.StableRandom(cardList.Count);
            var card = cardList[index];
            cardList.Remove(card);
            targets.Add( card );
        }

        return targets;
    }

    /// <summary>
    /// 取得した対象たちからランダム
    /// </summary>
    public static IEnumerable<T> Filtering<T>(int selectCount, IEnumerable<T> targets, BattleMgrBase battleMgr, bool isDistinct = false)
    {
        // Keeps the caller's order, because no Index sort happens here.
        var targetList = targets.ToList();
        List<T> resultTargets = new List<T>();
        // The count is clamped to the list size even when repeats are allowed. For example, 5
        // requested from 3 targets with isDistinct false still yields 3 picks, which may include
        // the same target twice.
        int _count = Math.Min(selectCount, targetList.Count);
        for (var i = 0; i < _count; ++i)
        {
            if (targetList.Count > 0)
            {
                int index = battleMgr.StableRandom(targetList.Count);
                T target = targetList[index];
                resultTargets.Add(target);
                // Only distinct mode removes the pick. Otherwise the list keeps its size and the
                // guard above always passes.
                if( isDistinct )
                {
                    targetList.Remove(target);
                }
            }
        }

        return resultTargets;
    }
}
