/*
 * Builds candidate target lists for skills. Each class implements ISkillTargetFilter and turns the
 * given players and a SkillConditionCheckerOption into cards. Some filters read card lists carried
 * on the option, such as destroyed, drawn, in-hand or discarded cards, and keep those belonging to
 * the given players. Others gather cards from each player's zones, with a few extra conditions:
 * damage, uniqueness, or destruction on the current turn. The last-target filters look up a stored
 * set of earlier targets by index and map each entry back to a card found in the players' zones.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;
using Wizard;

public class SkillTargetSkillDestroyedCardFilter : ISkillTargetFilter
{
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
	{
		var resultList = new List<IReadOnlyBattleCardInfo>();
		// A missing list yields an empty result, not null.
		if (option.SkillDestroyedCards == null)
			return resultList;

		// Results are grouped by the order of battlePlayerInfos, not the option list's order. A
		// card is added once for each player entry whose IsPlayer matches it.
		foreach (var info in battlePlayerInfos)
		{
			resultList.AddRange(option.SkillDestroyedCards.Where(c => c.IsPlayer == info.IsPlayer));
		}

		return resultList;
	}
}

public class SkillTargetDestroyedCardListFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var resultList = new List<IReadOnlyBattleCardInfo>();

        // Necromance-zone cards come before cemetery cards. The `as` test drops any NullBattleCard
        // instance even if it reports IsDead.
        resultList.AddRange(battlePlayerInfos.SelectMany((p) => { return p.SkillInfoNecromanceZoneCards.Where((pp) => { return pp.IsDead && (pp as NullBattleCard) == null; }); }));
        resultList.AddRange(battlePlayerInfos.SelectMany((p) => { return p.SkillInfoCemeterys.Where((pp) => { return pp.IsDead && (pp as NullBattleCard) == null; }); }));

        return resultList;
    }
}

public class SkillTargetEvolvedCardListFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
		// SelectMany is lazy, so the player zones are read only when the caller enumerates the
		// result.
		return battlePlayerInfos.SelectMany((p) => { return p.SkillInfoEvolvedCards; });
	}
}
public class SkillTargetLastWordCardListFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        return battlePlayerInfos.SelectMany((p) => { return p.SkillInfoLastWordCards; });
    }
}
public class SkillTargetDestroyedThisTurnCardListFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var resultList = new List<IReadOnlyBattleCardInfo>();
        // Turn and side are read once per call. AddRange enumerates immediately, so both queries
        // use these same values.
        BattleMgrBase battleManager = BattleMgrBase.GetIns();
        int turn = battleManager.CurrentTurn;
        bool isMyTurn = battleManager.BattlePlayer.IsSelfTurn;
        resultList.AddRange(battlePlayerInfos.SelectMany((p) => 
        { 
            return p.SkillInfoNecromanceZoneCards.Where((pp) => 
            { 
                // Example: during the self turn of turn 5, a card with DestroyedTurn 5 and
                // IsDestroySelfTurn true is kept. One destroyed on turn 5 with IsDestroySelfTurn
                // false is dropped.
                return pp.IsDead && (pp as NullBattleCard) == null && pp.DestroyedTurn == turn && pp.IsDestroySelfTurn == isMyTurn; 
            }); 
        }));
        resultList.AddRange(battlePlayerInfos.SelectMany((p) => 
        {
            return p.SkillInfoCemeterys.Where((pp) => 
            { 
                return pp.IsDead && (pp as NullBattleCard) == null && pp.DestroyedTurn == turn && pp.IsDestroySelfTurn == isMyTurn;
            }); 
        }));
        return resultList;
    }
}

public class SkillTargetDamagedCardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        IEnumerable<IReadOnlyBattleCardInfo> container = battlePlayerInfos.SelectMany((p) => { return p.SkillInfoClassAndInPlayCards; });
        // Includes the class card. For example, MaxLife 5 with Life 3 counts as damaged.
        return container.Where((p) => { return p.MaxLife > p.Life; });
    }
}
public class SkillTargetNotDamagedCardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        IEnumerable<IReadOnlyBattleCardInfo> container = battlePlayerInfos.SelectMany((p) => { return p.SkillInfoClassAndInPlayCards; });
        // This is the exact complement of the damaged filter, so Life above MaxLife also counts as
        // not damaged.
        return container.Where((p) => { return p.MaxLife <= p.Life; });
    }
}

public class SkillTargetSkillDrewCardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        // The player list is not consulted here, so drawn cards from either side are returned
        // unchanged.
        if (option.SkillDrewCards == null)
            return new IReadOnlyBattleCardInfo[0];

        return option.SkillDrewCards;
    }
}
public class SkillTargetTokenDrawCardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var resultList = new List<IReadOnlyBattleCardInfo>();
        if (option.TokenDrewCards == null)
            return resultList;

        foreach (var info in battlePlayerInfos)
        {
            resultList.AddRange(option.TokenDrewCards.Where(c => c.IsPlayer == info.IsPlayer));
        }

        return resultList;
    }
}
public class SkillTargetUniqueBaseCardIDCardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        // Distinct runs within each player separately. Cards that BaseCardIDComp treats as equal
        // can still appear once per player, and the first occurrence is kept.
        return battlePlayerInfos.SelectMany((p) => { return p.SkillInfoClassAndInPlayCards.Distinct(new BaseCardIDComp()); });
    }
}
public class SkillTargetLastTargetFilter : ISkillTargetFilter
{
    /// <summary>
    /// Index into the list of stored last-target sets.
    /// </summary>
    readonly int _option;

    public SkillTargetLastTargetFilter(string option)
    {
        // A null or non-numeric option leaves the index at 0, since TryParse writes 0 on failure.
        int.TryParse(option, out this._option);
    }

    public virtual IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var resultList = new List<IReadOnlyBattleCardInfo>();
        var searchCards = new List<IReadOnlyBattleCardInfo>();

        // The zone order matters: FirstOrDefault below takes the first match, so in-play cards win
        // over hand, deck, cemetery and banish.
        searchCards.AddRange(battlePlayerInfos.SelectMany((p) => { return p.SkillInfoClassAndInPlayCards; }));
        searchCards.AddRange(battlePlayerInfos.SelectMany((p) => { return p.SkillInfoHandCards; }));
        searchCards.AddRange(battlePlayerInfos.SelectMany((p) => { return p.SkillInfoDeckCards; }));
        searchCards.AddRange(battlePlayerInfos.SelectMany((p) => { return p.SkillInfoCemeterys; }));
        searchCards.AddRange(battlePlayerInfos.SelectMany((p) => { return p.SkillInfoBanishCards; }));

        var lastTargetSet = new List<List<IReadOnlyBattleCardInfo>>();
        if(battlePlayerInfos.Count() > 1)
        {
            // ToList and ConvertAll build new lists, so the AddRange below does not alter the
            // players' stored sets. Only the first two players are used.
            List<List<IReadOnlyBattleCardInfo>> playerSelfLastTargetSet = battlePlayerInfos.ToList()[0].SkillInfoLastTargets.ToList().ConvertAll((c) => c.ToList());
            List<List<IReadOnlyBattleCardInfo>> playerOpponentLastTargetSet = battlePlayerInfos.ToList()[1].SkillInfoLastTargets.ToList().ConvertAll((c) => c.ToList());

            // Sets are merged index by index. Example: self [[A],[B]] and opponent [[C],[]] give
            // [[A,C],[B]]. The opponent needs at least as many sets as self, or the indexer
            // throws.
            for (int i = 0; i < playerSelfLastTargetSet.Count; i++)
            {
                playerSelfLastTargetSet[i].AddRange(playerOpponentLastTargetSet[i]);
            }

            lastTargetSet = playerSelfLastTargetSet;
        }
        else
        {
            // With one player, that player's sets are used as they are. With none, the list is
            // empty.
            lastTargetSet = battlePlayerInfos.SelectMany((p) => { return p.SkillInfoLastTargets.ToList().ConvertAll((c) => c.ToList()); }).ToList();
        }

        // An index past the end gives no targets. For example, an index of 2 with two stored sets
        // returns an empty result.
        List<IReadOnlyBattleCardInfo> lastTargetList = lastTargetSet.Count <= _option ? new List<IReadOnlyBattleCardInfo>() : lastTargetSet[_option];

        foreach(var card in lastTargetList)
        {
            // Stored entries are replaced by the matching card currently found in the zones.
            // Entries with no match are skipped.
            var _card = searchCards.FirstOrDefault((c => c.EquelsID(card)));
            if(_card != null)
            {
                resultList.Add(_card);
            }
        }

        return resultList;
    }
}
public class SkillTargetInplayLastTargetFilter : SkillTargetLastTargetFilter
{
    readonly int _option;

    public SkillTargetInplayLastTargetFilter(string option):
        base(option)
    {
    }

    public override IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        // The base result holds instances taken from the search zones, so default equality can
        // match them against in-play cards.
        var result = base.Filtering(battlePlayerInfos, option);
        var inPlayerCards = battlePlayerInfos.SelectMany((p) => { return p.SkillInfoClassAndInPlayCards; });
        // Intersect keeps in-play order and removes duplicates, so each in-play last target
        // appears once.
        return inPlayerCards.Intersect(result);
    }
}

public class SkillTargetInHandCardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var resultList = new List<IReadOnlyBattleCardInfo>();
        if (option.InHandCard == null)
            return resultList;

        // Same per-player grouping as the other option-list filters. A null InHandCard yields an
        // empty list.
        foreach (var info in battlePlayerInfos)
        {
            resultList.AddRange(option.InHandCard.Where(c => c.IsPlayer == info.IsPlayer));
        }

        return resultList;
    }
}


public class SkillTargetDiscardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var resultList = new List<IReadOnlyBattleCardInfo>();
        if (option.Discards == null)
            return resultList;

        foreach (var info in battlePlayerInfos)
        {
            // Discards are kept only if some given player's IsPlayer matches them.
            resultList.AddRange(option.Discards.Where(c => c.IsPlayer == info.IsPlayer));
        }

        return resultList;
    }
}
