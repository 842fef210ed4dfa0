using Wizard.Battle.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Card.InnerOptions;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.View;
using Wizard.Battle.Resource;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// One side of a battle: its leader (class card), deck, hand, cards in play, cemetery and banished
/// cards, its play points (PP) and evolve points (EP), and what it did this turn. It draws, plays,
/// evolves and ends turns; every card move goes through CardManagement, which starts the skills of
/// the cards concerned.
/// </summary>
public abstract class BattlePlayerBase : IBattlePlayerReadOnlyInfo
{
	public const int MAX_INPLAY_COUNT = 5;
	public const int MAX_HAND_COUNT = 9;
	public const int MAX_PP = 10;
	public const int DEFAULT_EVOLUTION_COUNT = 2;
	public const int FIRST_EVOLVE_WAIT_TURN = 5;
	public const int SECOND_EVOLVE_WAIT_TURN = 4;

	/// <summary>
	/// The ways a card moves.
	/// </summary>
	public enum CARD_MANAGEMENT
	{
		DRAW,
		PLAY,
		SUMMON,
		DESTROY,
		BANISH,
		RETURN,
		DISCARD,
		TO_DECK,
	}

	/// <summary>
	/// A card with the turn something happened to it.
	/// </summary>
	public class TurnAndCard
	{
		public TurnAndCard(int turn, BattleCardBase card)
		{
			Turn = turn;
			Card = card;
		}

		public int Turn { get; private set; }
		public BattleCardBase Card { get; private set; }
	}

	readonly List<BattleCardBase> _inPlayCards = new List<BattleCardBase>();
	readonly List<BattleCardBase> _banishList = new List<BattleCardBase>();
	readonly List<BattleCardBase> _healingCards = new List<BattleCardBase>();
	readonly List<BattleCardBase> _skillSummonedCards = new List<BattleCardBase>();
	readonly List<BattleCardBase> _evolvedCards = new List<BattleCardBase>();
	readonly List<BattleCardBase> _lastWordCards = new List<BattleCardBase>();
	readonly List<TurnAndCard> _destroyedCards = new List<TurnAndCard>();
	readonly List<List<BattleCardBase>> _lastTargets = new List<List<BattleCardBase>>();
	readonly List<SkillBase> _turnStartStopSkills = new List<SkillBase>();
	readonly List<SkillBase> _turnEndStopSkills = new List<SkillBase>();
	int _pp;
	int _ppTotal;

	protected BattlePlayerBase(BattleMgrBase battleMgr, bool isPlayer)
	{
		BattleMgr = battleMgr;
		IsPlayer = isPlayer;
		DeckCardList = new List<BattleCardBase>();
		HandCardList = new List<BattleCardBase>();
		CemeteryList = new List<BattleCardBase>();
		ReturnList = new List<BattleCardBase>();
		SkillDiscards = new List<BattleCardBase>();
		LastSkillDrewCards = new List<BattleCardBase>();
		EvolCount = DEFAULT_EVOLUTION_COUNT;
		EvolveWaitTurnCount = FIRST_EVOLVE_WAIT_TURN;
	}

	//=========================================================
	// State
	//=========================================================

	public BattleMgrBase BattleMgr { get; private set; }
	public bool IsPlayer { get; private set; }
	public bool IsSelfTurn { get; set; }
	public BattlePlayerBase Opponent { get; private set; }
	public ClassBattleCardBase Class { get; set; }
	public List<BattleCardBase> DeckCardList { get; private set; }
	public List<BattleCardBase> HandCardList { get; private set; }
	public List<BattleCardBase> CemeteryList { get; private set; }
	public List<BattleCardBase> BanishList { get { return _banishList; } }
	public IEnumerable<BattleCardBase> InPlayCards { get { return _inPlayCards; } }
	public List<BattleCardBase> ReturnList { get; set; }
	public List<BattleCardBase> SkillDiscards { get; private set; }
	public List<BattleCardBase> LastSkillDrewCards { get; private set; }
	public BattleCardBase LastDrawOpenCard { get; set; }

	/// <summary>
	/// The leader first, then the cards in play in the order they came.
	/// </summary>
	public List<BattleCardBase> ClassAndInPlayCardList
	{
		get
		{
			var list = new List<BattleCardBase>();
			if (Class != null)
			{
				list.Add(Class);
			}
			list.AddRange(_inPlayCards);
			return list;
		}
	}

	public IEnumerable<BattleCardBase> AllCards
	{
		get { return ClassAndInPlayCardList.Concat(HandCardList).Concat(DeckCardList).Concat(CemeteryList).Concat(_banishList); }
	}

	public int Pp
	{
		get { return _pp; }
		set
		{
			_pp = Mathf.Clamp(value, 0, MAX_PP);
			if (OnChangePP != null)
			{
				OnChangePP();
			}
		}
	}

	public int PpTotal { get { return _ppTotal; } }
	public int EvolCount { get; set; }
	public int EpTotal { get { return EvolCount; } }
	public int EvolveWaitTurnCount { get; set; }
	public bool IsEvolve { get { return EvolveWaitTurnCount <= 0 && EvolCount > 0; } }
	public bool NowTurnEvol { get; set; }
	public int Turn { get; private set; }
	public int TurnPlayCardCount { get; private set; }
	public int TurnNecromanceCount { get; private set; }
	public int TurnEvolveCount { get; private set; }
	public bool IsShortageDeck { get; private set; }
	public bool IsExtraTurn { get; set; }
	public int _cumulativeEvolutionCount;

	/// <summary>
	/// What the side's damage skills add to their damage.
	/// </summary>
	public int AddDamage { get; set; }

	/// <summary>
	/// What the side's followers add to the damage they deal in combat.
	/// </summary>
	public int ExCharaDamage { get; set; }

	/// <summary>
	/// How many copies of each token the side puts into its hand.
	/// </summary>
	public int TokenDrawMultiply { get; set; } = 1;

	//=========================================================
	// View
	//=========================================================

	/// <summary>
	/// The view of the side, made when the battle scene loads; null in a battle without a scene.
	/// </summary>
	public abstract BattlePlayerViewBase BattleView { get; }
	public HandControl HandControl { get { return BattleView != null && BattleView.HandView != null ? BattleView.HandControl : null; } }
	public IStatusPanelControl StatusPanelControl { get { return BattleView != null && BattleView.StatusParentPanel != null ? BattleView.StatusParentPanel.GetComponent<IStatusPanelControl>() : null; } }
	public BattleCamera BattleCamera { get { return BattleMgr._battleCamera; } }
	public IEmotion Emotion { get; set; }
	public IClassInfomationUI _classInfomationUI;

	/// <summary>
	/// The cards a skill targeted while the user picks targets.
	/// </summary>
	public List<BattleCardBase> LastTargetCardsList { get; private set; } = new List<BattleCardBase>();

	public void InitHandParameterIconPos(HandParameter.IconLayout layout)
	{
		foreach (var card in HandCardList.Where(c => c.BattleCardView != null))
		{
			card.BattleCardView.InitHandParameterIconPos(layout);
		}
	}

	public void UpdateHandCostViewStrategy()
	{
		foreach (var card in HandCardList.Where(c => c.BattleCardView != null))
		{
			card.BattleCardView.UpdateCostViewStrategy(true);
		}
	}

	/// <summary>
	/// Raised with the cards the side exchanged in its mulligan and the new cards' places, for the
	/// record of the battle.
	/// </summary>
	public event Action<List<BattleCardBase>, int[]> OnRecordingMulligan;

	public void CallRecordingMulligan(List<BattleCardBase> abandonCards, int[] newCardIndexes)
	{
		if (OnRecordingMulligan != null)
		{
			OnRecordingMulligan(abandonCards, newCardIndexes);
		}
	}

	/// <summary>
	/// Whether the card evolved without using an evolve point (a skill evolved it).
	/// </summary>
	public bool CheckNotConsumeEpCard(BattleCardBase card)
	{
		return !NowTurnEvol || _evolvedCards.LastOrDefault() != card;
	}

	/// <summary>
	/// The cards of target ("me", "op" or "both") destroyed turnOffset turns ago.
	/// </summary>
	public IEnumerable<IReadOnlyBattleCardInfo> GetSpecificTurnDestroyCards(string target, int turnOffset)
	{
		int turn = BattleMgr.CurrentTurn - turnOffset;
		var players = target == SkillFilterCreator.ContentKeyword.op.ToStringCustom() ? new[] { Opponent }
			: target == SkillFilterCreator.ContentKeyword.both.ToStringCustom() ? new[] { this, Opponent } : new[] { this };
		return players.SelectMany(p => p._destroyedCards).Where(t => t.Turn == turn).Select(t => (IReadOnlyBattleCardInfo)t.Card).ToList();
	}

	//=========================================================
	// Events
	//=========================================================

	public event Action OnChangePP;
	public event Action OnAddPlayCardAfterEvent;
	public event Action<BattleCardBase> OnAddPlayCardEvent;
	public event Action OnAddHandCardAfterEvent;
	public event Action<BattleCardBase> OnAddBanishAfterEvent;
	public event Func<VfxBase> OnAddCemeteryAfterEvent;
	public event Action<BattleCardBase> OnSpellPlayEvent;
	public event Action<int, SkillProcessor, List<BattleCardBase>> OnChangeDeckAfterEvent;
	public event Action<BattleCardBase, SkillProcessor> OnNecromance;
	public event Func<VfxBase> OnTurnEndFinish;
	public event Func<SkillProcessor, VfxBase> OnTurnEnd;

	//=========================================================
	// Read-only information for skills
	//=========================================================

	public IReadOnlyBattleCardInfo SkillInfoClass { get { return Class; } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDeckCards { get { return DeckCardList.ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHandCards { get { return HandCardList.ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInPlayCards { get { return _inPlayCards.ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoClassAndInPlayCards { get { return ClassAndInPlayCardList; } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoCemeterys { get { return CemeteryList.ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoBanishCards { get { return _banishList.ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoNecromanceZoneCards { get { return CemeteryList.ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHealingCards { get { return _healingCards.ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillSummonedCards { get { return _skillSummonedCards.ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoEvolvedCards { get { return _evolvedCards.ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoLastWordCards { get { return _lastWordCards.ToList(); } }
	public IEnumerable<IEnumerable<IReadOnlyBattleCardInfo>> SkillInfoLastTargets { get { return _lastTargets.Select(l => (IEnumerable<IReadOnlyBattleCardInfo>)l.ToList()).ToList(); } }
	public IEnumerable<TurnAndCard> SkillInfoTurnDestroyCards { get { return _destroyedCards.ToList(); } }

	public void SetLastTargets(IEnumerable<BattleCardBase> targets)
	{
		_lastTargets.Insert(0, targets.Where(c => c.SelfBattlePlayer == this).ToList());
		if (Opponent != null)
		{
			Opponent._lastTargets.Insert(0, targets.Where(c => c.SelfBattlePlayer == Opponent).ToList());
		}
	}

	public BattlePlayerPair CreatePair()
	{
		return new BattlePlayerPair(this, Opponent);
	}

	/// <summary>
	/// Joins the two sides; called once both exist.
	/// </summary>
	public virtual void Setup(BattlePlayerBase opponent)
	{
		Opponent = opponent;
	}

	//=========================================================
	// PP and EP
	//=========================================================

	/// <summary>
	/// Sets the play point maximum (at most 10) and fills the play points to it; with playSe the
	/// change is heard.
	/// </summary>
	public VfxBase SetPpTotal(int ppTotal, bool playSe = false)
	{
		_ppTotal = Mathf.Clamp(ppTotal, 0, MAX_PP);
		Pp = _ppTotal;
		var vfx = CreatePpChangeVfx();
		if (!playSe || BattleMgr.IsVirtualBattle)
		{
			return vfx;
		}
		return SequentialVfxPlayer.Create(InstantVfx.Create(PlayPpSe), vfx);
	}

	/// <summary>
	/// The sound of the play point gems appearing.
	/// </summary>
	protected virtual void PlayPpSe()
	{
		var gameMgr = GameMgr.GetIns();
		if (gameMgr != null && gameMgr.GetSoundMgr() != null)
		{
			gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_APPEAR_MANA);
		}
	}

	/// <summary>
	/// Loads what every card of the side shows.
	/// </summary>
	public VfxBase LoadResources(IBattleResourceMgr resourceMgr = null)
	{
		var result = ParallelVfxPlayer.Create();
		foreach (var card in AllCards)
		{
			result.Register(card.LoadResource());
		}
		return result;
	}

	/// <summary>
	/// Pays play points.
	/// </summary>
	public VfxBase UsePp(int pp)
	{
		Pp = _pp - pp;
		return CreatePpChangeVfx();
	}

	protected virtual VfxBase CreatePpChangeVfx()
	{
		return BattleMgr.IsVirtualBattle ? NullVfx.GetInstance() : (VfxBase)new PpChangeVfx(this);
	}

	/// <summary>
	/// Whether the card may evolve now: a follower in play, the side has evolve points and its
	/// evolve turn has come, and it did not evolve this turn (isSkill: a skill evolves it for free).
	/// </summary>
	public bool CanEvolution(BattleCardBase card, bool isSkill)
	{
		if (card == null || !card.CanEvolve || card.SelfBattlePlayer != this)
		{
			return false;
		}
		if (isSkill)
		{
			return true;
		}
		return IsSelfTurn && IsEvolve && !NowTurnEvol;
	}

	//=========================================================
	// Turns
	//=========================================================

	/// <summary>
	/// The side's turn starts: the play point maximum rises by one and fills, evolve waiting counts
	/// down, the cards in play may attack again, lasting effects of the last turn end, the
	/// turn-start skills start and a card is drawn.
	/// </summary>
	public virtual VfxBase TurnStart(SkillProcessor skillProcessor, bool isDraw = true)
	{
		IsSelfTurn = true;
		Opponent.IsSelfTurn = false;
		Turn++;
		TurnPlayCardCount = 0;
		TurnNecromanceCount = 0;
		TurnEvolveCount = 0;
		NowTurnEvol = false;
		if (EvolveWaitTurnCount > 0)
		{
			EvolveWaitTurnCount--;
		}

		var result = SequentialVfxPlayer.Create();
		result.Register(SetPpTotal(_ppTotal + 1));
		foreach (var card in ClassAndInPlayCardList)
		{
			card.OnSelfTurnStart();
		}
		result.Register(StopSkills(_turnStartStopSkills));
		RegisterTimingSkills(skillProcessor, s => s.OnSelfTurnStartStart, this);
		RegisterTimingSkills(skillProcessor, s => s.OnOpponentTurnStartStart, Opponent);
		result.Register(skillProcessor.Process(CreatePair()));
		if (isDraw)
		{
			result.Register(Draw(1, skillProcessor));
		}
		return result;
	}

	/// <summary>
	/// The side's turn ends: the turn-end skills start, effects lasting to the end of the turn stop,
	/// and countdown amulets count down.
	/// </summary>
	public virtual VfxBase TurnEnd(SkillProcessor skillProcessor)
	{
		var result = SequentialVfxPlayer.Create();
		RegisterTimingSkills(skillProcessor, s => s.OnSelfTurnEndStart, this);
		RegisterTimingSkills(skillProcessor, s => s.OnOpponentTurnEndStart, Opponent);
		result.Register(skillProcessor.Process(CreatePair()));
		result.Register(StopSkills(_turnEndStopSkills));
		result.Register(Opponent.StopSkills(Opponent._turnEndStopSkills));
		result.Register(CountDown(skillProcessor));
		IsSelfTurn = false;
		if (OnTurnEnd != null)
		{
			foreach (Func<SkillProcessor, VfxBase> handler in OnTurnEnd.GetInvocationList())
			{
				result.Register(handler(skillProcessor));
			}
		}
		if (OnTurnEndFinish != null)
		{
			foreach (Func<VfxBase> handler in OnTurnEndFinish.GetInvocationList())
			{
				result.Register(handler());
			}
		}
		return result;
	}

	VfxBase CountDown(SkillProcessor skillProcessor)
	{
		var result = SequentialVfxPlayer.Create();
		foreach (var card in _inPlayCards.Where(c => c.IsChantField && c.ChantCount > 0).ToList())
		{
			card.ChantCount--;
			if (card.ChantCount <= 0)
			{
				card.DeathTypeInfo.ChantDestroy = true;
				result.Register(CardManagement(card, skillProcessor, CARD_MANAGEMENT.DESTROY, false));
			}
		}
		return result;
	}

	public void RegisterTurnStartStop(SkillBase skill)
	{
		_turnStartStopSkills.Add(skill);
	}

	public void RegisterTurnEndStop(SkillBase skill)
	{
		_turnEndStopSkills.Add(skill);
	}

	VfxBase StopSkills(List<SkillBase> skills)
	{
		var result = ParallelVfxPlayer.Create();
		foreach (var skill in skills)
		{
			result.Register(skill.Stop());
		}
		skills.Clear();
		return result;
	}

	/// <summary>
	/// Queues the skills of one timing of the given side's leader and cards in play.
	/// </summary>
	protected void RegisterTimingSkills(SkillProcessor skillProcessor, Func<SkillBase, uint> getTiming, BattlePlayerBase owner, SkillConditionCheckerOption option = null)
	{
		foreach (var card in owner.ClassAndInPlayCardList)
		{
			skillProcessor.Register(card.Skills.CreateProcessInfo(getTiming, skillProcessor, owner.CreatePair(), option ?? new SkillConditionCheckerOption()));
		}
	}

	//=========================================================
	// Draw
	//=========================================================

	/// <summary>
	/// Draws cards from the top of the deck. A card drawn into a full hand is destroyed; drawing from
	/// an empty deck loses the battle.
	/// </summary>
	public virtual VfxBase Draw(int count, SkillProcessor skillProcessor)
	{
		var result = SequentialVfxPlayer.Create();
		var drawn = new List<BattleCardBase>();
		for (int i = 0; i < count; i++)
		{
			if (DeckCardList.Count == 0)
			{
				IsShortageDeck = true;
				result.Register(SendShortageDeck());
				break;
			}
			var card = DeckCardList[0];
			result.Register(CardManagement(card, skillProcessor, CARD_MANAGEMENT.DRAW, false));
			drawn.Add(card);
		}
		LastSkillDrewCards = drawn;
		return result;
	}

	/// <summary>
	/// The deck ran out: this side loses at once.
	/// </summary>
	public virtual VfxBase SendShortageDeck()
	{
		IsShortageDeck = true;
		return BattleMgr.JudgeBattleResult();
	}

	public VfxBase MoveToHand(List<BattleCardBase> cards)
	{
		var result = SequentialVfxPlayer.Create();
		foreach (var card in cards)
		{
			result.Register(AddHand(card));
		}
		return result;
	}

	public VfxBase MoveToDeck(List<BattleCardBase> cards)
	{
		foreach (var card in cards)
		{
			RemoveFromZone(card);
			DeckCardList.Add(card);
			card.SetZone(BattleCardBase.ZONE.DECK);
		}
		CallOnChangeDeckAfterEvent(DeckCardList.Count - cards.Count, null, new List<BattleCardBase>());
		return NullVfx.GetInstance();
	}

	VfxBase AddHand(BattleCardBase card)
	{
		RemoveFromZone(card);
		if (HandCardList.Count >= MAX_HAND_COUNT)
		{
			CemeteryList.Add(card);
			card.SetZone(BattleCardBase.ZONE.CEMETERY);
			return RaiseAddCemetery();
		}
		HandCardList.Add(card);
		card.SetZone(BattleCardBase.ZONE.HAND);
		if (OnAddHandCardAfterEvent != null)
		{
			OnAddHandCardAfterEvent();
		}
		return card.CalcHandCost(false).Vfx;
	}

	//=========================================================
	// Play
	//=========================================================

	/// <summary>
	/// Plays a card from the hand: pays its cost, puts a follower or amulet into play (a spell goes
	/// to the cemetery) and starts its fanfare skills on the given targets (or its own).
	/// </summary>
	public virtual VfxBase PlayCard(BattleCardBase card, SkillProcessor skillProcessor, IEnumerable<BattleCardBase> selectedTargets = null)
	{
		if (!HandCardList.Contains(card))
		{
			return NullVfx.GetInstance();
		}
		var result = SequentialVfxPlayer.Create();
		int cost = card.Cost;
		int fixedUseCost = card.CalcFixedUseCost(Pp, false);
		card.ExecutedFixedUseCostIndex = fixedUseCost > cost ? card.UseCostList.IndexOf(fixedUseCost) : -1;
		card.PlayedCost = fixedUseCost > cost ? fixedUseCost : cost;
		result.Register(UsePp(card.PlayedCost));
		TurnPlayCardCount++;
		result.Register(card.RaiseOnPlay());
		var option = new SkillConditionCheckerOption { PlayedCard = card };
		if (selectedTargets != null)
		{
			foreach (var target in selectedTargets)
			{
				option.SelectedCards.Add(new SkillConditionCheckerOption.SkillAndSelectTarget(target, null));
			}
		}

		if (card.IsSpell)
		{
			HandCardList.Remove(card);
			card.SetZone(BattleCardBase.ZONE.NONE);
			if (OnSpellPlayEvent != null)
			{
				OnSpellPlayEvent(card);
			}
			var whenPlay = card.Skills.CreateWhenPlayInfo(card, skillProcessor, CreatePair(), null, option);
			result.Register(whenPlay.Vfx);
			skillProcessor.Register(whenPlay.Value);
			result.Register(skillProcessor.Process(CreatePair()));
			CemeteryList.Add(card);
			card.SetZone(BattleCardBase.ZONE.CEMETERY);
			result.Register(RaiseAddCemetery());
		}
		else
		{
			result.Register(CardManagement(card, skillProcessor, CARD_MANAGEMENT.PLAY, false));
			var whenPlay = card.Skills.CreateWhenPlayInfo(card, skillProcessor, CreatePair(), null, option);
			result.Register(whenPlay.Vfx);
			skillProcessor.Register(whenPlay.Value);
			foreach (var other in ClassAndInPlayCardList.Where(c => c != card))
			{
				skillProcessor.Register(other.Skills.CreateProcessInfo(s => s.OnWhenPlayOtherStart, skillProcessor, CreatePair(), option));
			}
			result.Register(skillProcessor.Process(CreatePair()));
		}
		if (OnAddPlayCardAfterEvent != null)
		{
			OnAddPlayCardAfterEvent();
		}
		result.Register(BattleMgr.JudgeBattleResult());
		return result;
	}

	/// <summary>
	/// Evolves a card in play: uses an evolve point unless a skill does it, and starts its evolve
	/// skills.
	/// </summary>
	public virtual VfxBase Evolve(BattleCardBase card, SkillProcessor skillProcessor, bool isSkill, IEnumerable<BattleCardBase> selectedTargets = null)
	{
		if (!CanEvolution(card, isSkill))
		{
			return NullVfx.GetInstance();
		}
		if (!isSkill)
		{
			EvolCount--;
			NowTurnEvol = true;
			_cumulativeEvolutionCount++;
		}
		TurnEvolveCount++;
		_evolvedCards.Add(card);
		var result = SequentialVfxPlayer.Create();
		result.Register(card.Evolve());
		var option = new SkillConditionCheckerOption { EvolutionCards = new List<BattleCardBase> { card } };
		if (selectedTargets != null)
		{
			foreach (var target in selectedTargets)
			{
				option.SelectedCards.Add(new SkillConditionCheckerOption.SkillAndSelectTarget(target, null));
			}
		}
		skillProcessor.Register(card.EvolutionSkills.CreateProcessInfo(s => s.OnWhenEvolveStart, skillProcessor, CreatePair(), option));
		result.Register(skillProcessor.Process(CreatePair()));
		result.Register(BattleMgr.JudgeBattleResult());
		return result;
	}

	/// <summary>
	/// One card attacks another (a follower or the leader): both deal their attack to each other,
	/// a leader strikes no blow back, and cards at 0 life are destroyed.
	/// </summary>
	public virtual VfxBase Attack(BattleCardBase attacker, BattleCardBase target, SkillProcessor skillProcessor)
	{
		var result = SequentialVfxPlayer.Create();
		attacker.CountAttack();
		var option = new SkillConditionCheckerOption { AttackerCard = attacker, AttackTargetCard = target };
		skillProcessor.Register(attacker.Skills.CreateProcessInfo(s => s.OnBeforeAttackStart, skillProcessor, CreatePair(), option));
		skillProcessor.Register(attacker.Skills.CreateProcessInfo(s => s.OnWhenFightStart, skillProcessor, CreatePair(), option));
		if (target.IsUnit)
		{
			skillProcessor.Register(target.Skills.CreateProcessInfo(s => s.OnWhenFightStart, skillProcessor, target.SelfBattlePlayer.CreatePair(), option));
		}
		result.Register(skillProcessor.Process(CreatePair()));

		if (attacker.IsInplay && (target.IsInplay || target.IsClass))
		{
			result.Register(attacker.VfxCreator.CreateAttack(attacker.BattleCardView, target.BattleCardView));
			int attackerAtk = attacker.Atk + (attacker.IsUnit && attacker.Atk > 0 ? ExCharaDamage : 0);
			int targetAtk = target.IsUnit ? target.Atk + (target.Atk > 0 ? target.SelfBattlePlayer.ExCharaDamage : 0) : 0;
			var damageToTarget = target.Damage(attackerAtk, false);
			result.Register(damageToTarget.Vfx);
			if (target.IsUnit)
			{
				result.Register(attacker.Damage(targetAtk, false).Vfx);
			}
			if (attacker.SkillApplyInformation.IsDrain && damageToTarget.Value > 0 && Class != null)
			{
				result.Register(Class.Heal(damageToTarget.Value).Vfx);
			}
			if (target.IsUnit && attacker.SkillApplyInformation.IsKiller && damageToTarget.Value > 0 && target.Life > 0)
			{
				target.FlagCardAsDestroyedByKiller();
				result.Register(target.SelfBattlePlayer.CardManagement(target, skillProcessor, CARD_MANAGEMENT.DESTROY, false));
			}
			if (target.IsUnit && target.SkillApplyInformation.IsKiller && targetAtk > 0 && attacker.Life > 0)
			{
				attacker.FlagCardAsDestroyedByKiller();
				result.Register(CardManagement(attacker, skillProcessor, CARD_MANAGEMENT.DESTROY, false));
			}
		}

		skillProcessor.Register(attacker.Skills.CreateProcessInfo(s => s.OnAfterAttackStart, skillProcessor, CreatePair(), option));
		result.Register(skillProcessor.Process(CreatePair()));
		result.Register(DestroyDeadCards(skillProcessor));
		result.Register(BattleMgr.JudgeBattleResult());
		return result;
	}

	/// <summary>
	/// Destroys the cards of both sides whose life reached 0.
	/// </summary>
	public VfxBase DestroyDeadCards(SkillProcessor skillProcessor)
	{
		var result = SequentialVfxPlayer.Create();
		foreach (var player in new[] { this, Opponent })
		{
			foreach (var card in player._inPlayCards.Where(c => c.IsDead).ToList())
			{
				result.Register(player.CardManagement(card, skillProcessor, CARD_MANAGEMENT.DESTROY, false));
			}
		}
		return result;
	}

	//=========================================================
	// Card moves
	//=========================================================

	/// <summary>
	/// Moves one card of this side and starts what reacts to it: draw to the hand, play or summon
	/// into play (at most five), destroy to the cemetery (with its last words), banish, return to
	/// the hand, discard, or put back into the deck.
	/// </summary>
	public VfxBase CardManagement(BattleCardBase card, SkillProcessor skillProcessor, CARD_MANAGEMENT management, bool usedRandom)
	{
		skillProcessor = skillProcessor ?? new SkillProcessor();
		switch (management)
		{
			case CARD_MANAGEMENT.DRAW:
				return ManageDraw(card, skillProcessor);
			case CARD_MANAGEMENT.PLAY:
			case CARD_MANAGEMENT.SUMMON:
				return ManageSummon(card, skillProcessor, management == CARD_MANAGEMENT.SUMMON);
			case CARD_MANAGEMENT.DESTROY:
				if (card.SkillApplyInformation.IsBanishByDestroy)
				{
					card.DeathTypeInfo.BanishDestroy = true;
					return ManageBanish(card, skillProcessor);
				}
				return ManageDestroy(card, skillProcessor);
			case CARD_MANAGEMENT.BANISH:
				if (card.IsInplay && card.SkillApplyInformation.IsDestroyByBanish)
				{
					return ManageDestroy(card, skillProcessor);
				}
				return ManageBanish(card, skillProcessor);
			case CARD_MANAGEMENT.RETURN:
				return ManageReturn(card, skillProcessor);
			case CARD_MANAGEMENT.DISCARD:
				return ManageDiscard(card, skillProcessor);
			case CARD_MANAGEMENT.TO_DECK:
				return MoveToDeck(new List<BattleCardBase> { card });
			default:
				return NullVfx.GetInstance();
		}
	}

	VfxBase ManageDraw(BattleCardBase card, SkillProcessor skillProcessor)
	{
		var result = SequentialVfxPlayer.Create();
		int deckCount = DeckCardList.Count;
		result.Register(AddHand(card));
		if (card.IsInHand)
		{
			var option = new SkillConditionCheckerOption { SkillDrewCards = new List<BattleCardBase> { card } };
			skillProcessor.Register(card.Skills.CreateProcessInfo(s => s.OnWhenDraw, skillProcessor, CreatePair(), option));
		}
		CallOnChangeDeckAfterEvent(deckCount, skillProcessor, new List<BattleCardBase>());
		return result;
	}

	VfxBase ManageSummon(BattleCardBase card, SkillProcessor skillProcessor, bool isSkillSummon)
	{
		if (_inPlayCards.Count >= MAX_INPLAY_COUNT)
		{
			RemoveFromZone(card);
			_banishList.Add(card);
			card.SetZone(BattleCardBase.ZONE.BANISH);
			return NullVfx.GetInstance();
		}
		RemoveFromZone(card);
		_inPlayCards.Add(card);
		card.SetZone(BattleCardBase.ZONE.INPLAY);
		if (card.IsChantField)
		{
			card.ChantCount = Math.Max(card.ChantCount, card.BaseParameter.Atk);
		}
		if (isSkillSummon)
		{
			_skillSummonedCards.Add(card);
		}
		if (OnAddPlayCardEvent != null)
		{
			OnAddPlayCardEvent(card);
		}
		var option = new SkillConditionCheckerOption { SummonedCard = card };
		foreach (var other in ClassAndInPlayCardList.Where(c => c != card))
		{
			skillProcessor.Register(other.Skills.CreateProcessInfo(s => s.OnWhenSummonOtherStart, skillProcessor, CreatePair(), option));
		}
		var result = SequentialVfxPlayer.Create();
		result.Register(card.SkillApplyInformation.AllSkillEffectStartOnSummon());
		skillProcessor.Register(card.Skills.CreateProcessInfo(s => s.OnResidentStart, skillProcessor, CreatePair(), option));
		return result;
	}

	VfxBase ManageDestroy(BattleCardBase card, SkillProcessor skillProcessor)
	{
		if (card.IsInplay && card.SkillApplyInformation.IsIndestructible && !card.IsDead)
		{
			return NullVfx.GetInstance();
		}
		if (card.IsClass)
		{
			return BattleMgr.JudgeBattleResult();
		}
		bool wasInPlay = card.IsInplay;
		var result = SequentialVfxPlayer.Create();
		card.DeathTypeInfo.WhenDestroy = true;
		result.Register(card.VfxCreator.CreateDestroy(card.DeathTypeInfo, this));
		result.Register(card.RemoveFromInPlay());
		RemoveFromZone(card);
		CemeteryList.Add(card);
		card.SetZone(BattleCardBase.ZONE.CEMETERY);
		_destroyedCards.Add(new TurnAndCard(BattleMgr.CurrentTurn, card));
		result.Register(card.RaiseOnDestroy(skillProcessor));
		if (wasInPlay)
		{
			var option = new SkillConditionCheckerOption { DestroyedCard = card };
			if (card.HasSkillWhenDestroy)
			{
				_lastWordCards.Add(card);
			}
			skillProcessor.Register(card.Skills.CreateProcessInfo(s => s.OnWhenDestroyStart, skillProcessor, CreatePair(), option));
			foreach (var player in new[] { this, Opponent })
			{
				foreach (var other in player.ClassAndInPlayCardList)
				{
					skillProcessor.Register(other.Skills.CreateProcessInfo(s => s.OnWhenDestroyOtherStart, skillProcessor, player.CreatePair(), option));
				}
			}
		}
		result.Register(RaiseAddCemetery());
		return result;
	}

	VfxBase ManageBanish(BattleCardBase card, SkillProcessor skillProcessor)
	{
		var result = SequentialVfxPlayer.Create();
		card.DeathTypeInfo.BanishDestroy = true;
		bool wasInHand = card.IsInHand;
		bool wasInPlay = card.IsInplay;
		if (wasInHand)
		{
			result.Register(card.VfxCreator.CreateBanishHand(card.DeathTypeInfo, this));
		}
		else if (wasInPlay)
		{
			result.Register(card.VfxCreator.CreateBanish(card.DeathTypeInfo, this));
			result.Register(card.RemoveFromInPlay());
		}
		int deckCount = DeckCardList.Count;
		bool wasInDeck = card.IsInDeck;
		RemoveFromZone(card);
		_banishList.Add(card);
		card.SetZone(BattleCardBase.ZONE.BANISH);
		result.Register(card.RaiseOnBanish(skillProcessor));
		if (OnAddBanishAfterEvent != null)
		{
			OnAddBanishAfterEvent(card);
		}
		if (wasInPlay)
		{
			var option = new SkillConditionCheckerOption { BanishedCard = card };
			foreach (var player in new[] { this, Opponent })
			{
				foreach (var other in player.ClassAndInPlayCardList)
				{
					skillProcessor.Register(other.Skills.CreateProcessInfo(s => s.OnWhenBanishOther, skillProcessor, player.CreatePair(), option));
				}
			}
		}
		if (wasInDeck)
		{
			CallOnChangeDeckAfterEvent(deckCount, skillProcessor, new List<BattleCardBase>());
		}
		return result;
	}

	VfxBase ManageReturn(BattleCardBase card, SkillProcessor skillProcessor)
	{
		if (!card.IsInplay)
		{
			return NullVfx.GetInstance();
		}
		var result = SequentialVfxPlayer.Create();
		result.Register(card.RemoveFromInPlay());
		result.Register(card.RaiseOnReturnCard(skillProcessor));
		var option = new SkillConditionCheckerOption { ReturnCards = new List<BattleCardBase> { card } };
		skillProcessor.Register(card.Skills.CreateProcessInfo(s => s.OnWhenReturnStart, skillProcessor, CreatePair(), option));
		_inPlayCards.Remove(card);
		card.SetZone(BattleCardBase.ZONE.NONE);
		result.Register(AddHand(card));
		return result;
	}

	VfxBase ManageDiscard(BattleCardBase card, SkillProcessor skillProcessor)
	{
		if (!card.IsInHand)
		{
			return NullVfx.GetInstance();
		}
		var result = SequentialVfxPlayer.Create();
		result.Register(card.VfxCreator.CreateDestroyHand(card.DeathTypeInfo, this));
		var option = new SkillConditionCheckerOption { Discards = new List<BattleCardBase> { card } };
		skillProcessor.Register(card.Skills.CreateProcessInfo(s => s.OnDisCardStart, skillProcessor, CreatePair(), option));
		HandCardList.Remove(card);
		CemeteryList.Add(card);
		card.SetZone(BattleCardBase.ZONE.CEMETERY);
		result.Register(card.RaiseOnDestroy(skillProcessor));
		result.Register(RaiseAddCemetery());
		return result;
	}

	void RemoveFromZone(BattleCardBase card)
	{
		var owner = card.SelfBattlePlayer ?? this;
		owner.DeckCardList.Remove(card);
		owner.HandCardList.Remove(card);
		owner._inPlayCards.Remove(card);
		owner.CemeteryList.Remove(card);
		owner._banishList.Remove(card);
	}

	VfxBase RaiseAddCemetery()
	{
		if (OnAddCemeteryAfterEvent == null)
		{
			return NullVfx.GetInstance();
		}
		var result = SequentialVfxPlayer.Create();
		foreach (Func<VfxBase> handler in OnAddCemeteryAfterEvent.GetInvocationList())
		{
			result.Register(handler());
		}
		return result;
	}

	/// <summary>
	/// Necromancy: uses up count shadows (cards in the cemetery), unless the leader keeps them.
	/// </summary>
	public VfxBase Necromance(int count, BattleCardBase card, SkillProcessor skillProcessor)
	{
		if (Class == null || !Class.SkillApplyInformation.IsDontConsumeNecromance)
		{
			CemeteryList.RemoveRange(0, Math.Min(count, CemeteryList.Count));
		}
		TurnNecromanceCount++;
		if (OnNecromance != null)
		{
			OnNecromance(card, skillProcessor);
		}
		return NullVfx.GetInstance();
	}

	public void CallOnChangeDeckAfterEvent(int deckCountBefore, SkillProcessor skillProcessor, List<BattleCardBase> summonCards)
	{
		if (OnChangeDeckAfterEvent != null)
		{
			OnChangeDeckAfterEvent(deckCountBefore, skillProcessor, summonCards);
		}
	}

	/// <summary>
	/// Starts the "when another card returns" skills of this side's cards in play.
	/// </summary>
	public void StartSkillWhenReturnOther(List<BattleCardBase> returnCards, SkillProcessor skillProcessor)
	{
		var option = new SkillConditionCheckerOption { ReturnCards = returnCards };
		foreach (var card in ClassAndInPlayCardList.Where(c => !returnCards.Contains(c)))
		{
			skillProcessor.Register(card.Skills.CreateProcessInfo(s => s.OnWhenReturnOtherStart, skillProcessor, CreatePair(), option));
		}
	}

	/// <summary>
	/// Puts newCard where oldCard is (same zone and place); oldCard leaves the battle.
	/// </summary>
	public VfxBase Replace(BattleCardBase oldCard, BattleCardBase newCard, SkillProcessor skillProcessor)
	{
		var result = SequentialVfxPlayer.Create();
		var zone = oldCard.Zone;
		List<BattleCardBase> list = null;
		if (zone == BattleCardBase.ZONE.INPLAY)
		{
			result.Register(oldCard.RemoveFromInPlay());
			list = _inPlayCards;
		}
		else if (zone == BattleCardBase.ZONE.HAND)
		{
			list = HandCardList;
		}
		else if (zone == BattleCardBase.ZONE.DECK)
		{
			list = DeckCardList;
		}
		if (list == null)
		{
			return result;
		}
		int index = list.IndexOf(oldCard);
		list[index] = newCard;
		oldCard.SetZone(BattleCardBase.ZONE.NONE);
		newCard.SetZone(zone);
		if (zone == BattleCardBase.ZONE.INPLAY)
		{
			var option = new SkillConditionCheckerOption { SummonedCard = newCard };
			skillProcessor.Register(newCard.Skills.CreateProcessInfo(s => s.OnResidentStart, skillProcessor, CreatePair(), option));
		}
		return result;
	}

	/// <summary>
	/// Records a heal for the "healed this turn" filters.
	/// </summary>
	public void AddHealingCard(BattleCardBase card)
	{
		_healingCards.Add(card);
	}

	//=========================================================
	// Hand
	//=========================================================

	public VfxBase UpdateHandCardsCost(bool isArrowEffect = true)
	{
		var result = ParallelVfxPlayer.Create();
		foreach (var card in HandCardList)
		{
			result.Register(card.CalcHandCost(isArrowEffect).Vfx);
		}
		return result;
	}

	public virtual void UpdateHandCardsPlayability(bool enable = true)
	{
		foreach (var card in HandCardList)
		{
			if (card.BattleCardView != null)
			{
				card.BattleCardView.UpdateMovability();
			}
		}
	}

	//=========================================================
	// Simulation
	//=========================================================

	/// <summary>
	/// A side for the AI to try moves on, with no view.
	/// </summary>
	public abstract BattlePlayerBase CreateVirtualPlayer();

	/// <summary>
	/// Copies the zones of source into this virtual side: the cards of the zones that cloneFlags
	/// names (in play, with the leader, or all) are copies of their own, the others are shared.
	/// </summary>
	public virtual void SetupClone(BattlePlayerBase source, BattlePlayerBase opponent, CloneActualFlags cloneFlags)
	{
		Opponent = opponent;
		bool isInPlayActual = (cloneFlags & CloneActualFlags.InPlayCards) != 0;
		bool isAllActual = cloneFlags == CloneActualFlags.All;
		Func<BattleCardBase, bool, BattleCardBase> copy = (card, isActual) => isActual ? card.VirtualClone(this, opponent) : card;
		Class = source.Class != null ? (ClassBattleCardBase)copy(source.Class, isInPlayActual) : null;
		IsSelfTurn = source.IsSelfTurn;
		_pp = source._pp;
		_ppTotal = source._ppTotal;
		EvolCount = source.EvolCount;
		EvolveWaitTurnCount = source.EvolveWaitTurnCount;
		Turn = source.Turn;
		TurnPlayCardCount = source.TurnPlayCardCount;
		TurnNecromanceCount = source.TurnNecromanceCount;
		DeckCardList.AddRange(source.DeckCardList.Select(c => copy(c, isAllActual)));
		HandCardList.AddRange(source.HandCardList.Select(c => copy(c, isAllActual)));
		_inPlayCards.AddRange(source._inPlayCards.Select(c => copy(c, isInPlayActual)));
		CemeteryList.AddRange(source.CemeteryList.Select(c => copy(c, isAllActual)));
		_banishList.AddRange(source._banishList.Select(c => copy(c, isAllActual)));
	}
}
