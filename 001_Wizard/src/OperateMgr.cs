using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.Recovery;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The operations of a battle, by the user, the AI or the network opponent: play a card, attack,
/// evolve, pick skill targets, end the turn. Each checks that it is allowed, changes the battle
/// through the side that acts and returns the effect to play.
/// </summary>
public class OperateMgr
{
	readonly BattleMgrBase _battleMgr;
	readonly List<BattleCardBase> _selectingCards = new List<BattleCardBase>();
	TouchControl _touchControl;

	public OperateMgr(BattleMgrBase battleMgr)
	{
		_battleMgr = battleMgr;
	}

	public event Func<BattleCardBase, BattleCardBase, VfxBase> OnPlayerAttack;
	public event Func<VfxBase> OnPlayerSetCard;
	public event Func<VfxBase> OnPlayerEvolve;
	public event Func<VfxBase> OnPlayerBattleCardSelect;
	public event Action OnTurnEnd;
	public event Action OnBeforePlayerTurnEnd;

	/// <summary>
	/// The card whose skill targets are being picked, null when none.
	/// </summary>
	public BattleCardBase SelectingCard { get; private set; }
	public bool IsSelectingForEvolve { get; private set; }
	public IEnumerable<BattleCardBase> SelectedCards { get { return _selectingCards; } }

	public void SetTouchControl(TouchControl touchControl)
	{
		_touchControl = touchControl;
	}

	/// <summary>
	/// The recorder of a network battle's operations for a recovery, null when they are not recorded.
	/// </summary>
	OperationRecorderBase Recorder => (_battleMgr as NetworkBattleManagerBase)?.RecoveryRecorder;

	/// <summary>
	/// The sender of the user's operations in a network battle this client plays, each right after
	/// it is recorded (the record is stamped with the number of the next message); null for the
	/// other side's, in a watched or replayed battle, and while a recovery plays back the server's
	/// log (the server has those).
	/// </summary>
	NetworkBattleSender Sender(bool isPlayer)
	{
		var networkBattleMgr = _battleMgr as NetworkBattleManagerBase;
		return isPlayer && networkBattleMgr != null && !(networkBattleMgr is NetworkWatchBattleMgr) && !_battleMgr.IsRecovery ? networkBattleMgr.NetworkSender : null;
	}

	BattlePlayerBase GetPlayer(bool isPlayer)
	{
		return _battleMgr.GetBattlePlayer(isPlayer);
	}

	/// <summary>
	/// Whether the side may act: it is its turn and the battle goes on.
	/// </summary>
	bool CanOperate(BattlePlayerBase player)
	{
		return player.IsSelfTurn && !_battleMgr.IsBattleEnd && !_battleMgr.IsStopOperate;
	}

	/// <summary>
	/// The card is lifted from the hand to be played (it is not played yet); one whose skill
	/// targets are picked first (isTargetSelectSkill) is set as the side's acting card, as the
	/// player's target selection does.
	/// </summary>
	public VfxBase InitSetCard(BattleCardBase card, bool isPlayer, bool isTargetSelectSkill = false, bool isChoice = false, bool isFixedUse = false, bool isAccelerateCard = false, bool isRecovery = false)
	{
		var result = SequentialVfxPlayer.Create(isPlayer ? Raise(OnPlayerSetCard) : NullVfx.GetInstance());
		if (isTargetSelectSkill)
		{
			result.Register(InstantVfx.Create(() => card.SelfBattlePlayer.BattleView.RegisterPlayCard(card)));
		}
		return result;
	}

	/// <summary>
	/// Plays a card from the hand of the side, with the targets picked for its skills.
	/// </summary>
	public VfxBase PlayCard(BattleCardBase card, bool isPlayer, List<BattleCardBase> selectedCards = null, bool isEvolve = false, List<int> choiceId = null)
	{
		var player = GetPlayer(isPlayer);
		if (!CanOperate(player) || !card.Movable(true) || EnemyAIUtil.SelectSkillTargetFirst(_battleMgr, card, isPlayer, selectedCards, false))
		{
			return NullVfx.GetInstance();
		}
		Recorder?.RecordPlay(card, card, selectedCards);
		Sender(isPlayer)?.SendPlayAction(PlayActionType.Play, card, selectedCards);
		ClearSelect();
		return player.PlayCard(card, new SkillProcessor(), WithChoiceCards(card, isPlayer, isEvolve, selectedCards, choiceId));
	}

	/// <summary>
	/// The cards chosen by id (choiceId) among those the card's choice skill (of its evolution if
	/// isEvolve) offers, before the picked targets.
	/// </summary>
	List<BattleCardBase> WithChoiceCards(BattleCardBase card, bool isPlayer, bool isEvolve, List<BattleCardBase> selectedCards, List<int> choiceId)
	{
		var choiceSkill = choiceId == null ? null : card.GetSelectTypeSkill(isEvolve).FirstOrDefault(s => s.IsChoiceType);
		if (choiceSkill == null)
		{
			return selectedCards;
		}
		var offered = choiceSkill.GetSelectableCards(_battleMgr.GetBattlePlayerInfoPair(isPlayer), new SkillConditionCheckerOption()).ToList();
		var chosen = choiceId.Select(id => offered.FirstOrDefault(c => c.CardId == id)).Where(c => c != null);
		return chosen.Concat(selectedCards ?? new List<BattleCardBase>()).ToList();
	}

	/// <summary>
	/// attacker attacks target (an opponent's follower or leader).
	/// </summary>
	public VfxBase Attack(BattleCardBase attacker, BattleCardBase target, bool isPlayer)
	{
		var player = GetPlayer(isPlayer);
		if (!CanOperate(player) || !CanAttack(attacker, target))
		{
			return NullVfx.GetInstance();
		}
		Recorder?.RecordAttack(attacker, target);
		Sender(isPlayer)?.SendPlayAction(PlayActionType.Attack, attacker, new[] { target });
		var result = SequentialVfxPlayer.Create();
		if (isPlayer && OnPlayerAttack != null)
		{
			foreach (Func<BattleCardBase, BattleCardBase, VfxBase> handler in OnPlayerAttack.GetInvocationList())
			{
				result.Register(handler(attacker, target));
			}
		}
		result.Register(player.Attack(attacker, target, new SkillProcessor()));
		return result;
	}

	/// <summary>
	/// The rules of an attack: the attacker may attack now; the target is the opponent's follower
	/// in play or leader, may be attacked, and a follower with ward is attacked first (unless the
	/// attacker ignores ward); a follower summoned this turn with rush may attack only followers.
	/// </summary>
	public bool CanAttack(BattleCardBase attacker, BattleCardBase target)
	{
		if (attacker == null || target == null || !attacker.AreCanAttackConditionsFulfilled)
		{
			return false;
		}
		if (target.SelfBattlePlayer == attacker.SelfBattlePlayer || !(target.IsClass || (target.IsUnit && target.IsInplay)))
		{
			return false;
		}
		if (target.CantBeFocusedAttack(attacker))
		{
			return false;
		}
		if (target.IsClass && attacker.IsCantAttackClass)
		{
			return false;
		}
		if (!attacker.SkillApplyInformation.IsIgnoreGuard && !target.SkillApplyInformation.IsGuard)
		{
			bool hasGuard = target.SelfBattlePlayer.InPlayCards.Any(c => c.IsUnit && c.SkillApplyInformation.IsGuard && !c.CantBeFocusedAttack(attacker));
			if (hasGuard)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The card the user is about to evolve.
	/// </summary>
	public BattleCardBase EvolvingCard { get; private set; }

	public void BeforeEvolutionCard(BattleCardBase card)
	{
		ClearSelect();
		EvolvingCard = card;
	}

	/// <summary>
	/// Evolves a follower of the side with its evolve point.
	/// </summary>
	public VfxBase EvolutionCard(BattleCardBase card, bool isPlayer, List<BattleCardBase> selectedCards, List<int> choiceId = null)
	{
		var player = GetPlayer(isPlayer);
		if (!CanOperate(player) || !player.CanEvolution(card, false))
		{
			return NullVfx.GetInstance();
		}
		EvolvingCard = null;
		Recorder?.RecordEvolve(card, card, selectedCards);
		Sender(isPlayer)?.SendPlayAction(PlayActionType.Evolve, card, selectedCards);
		var result = SequentialVfxPlayer.Create();
		if (isPlayer)
		{
			result.Register(Raise(OnPlayerEvolve));
		}
		ClearSelect();
		result.Register(player.Evolve(card, new SkillProcessor(), false, WithChoiceCards(card, isPlayer, true, selectedCards, choiceId)));
		return result;
	}

	//=========================================================
	// Picking skill targets
	//=========================================================

	public void StartSelectCard(BattleCardBase card, bool isEvolve)
	{
		SelectingCard = card;
		IsSelectingForEvolve = isEvolve;
		_selectingCards.Clear();
	}

	public void SelectCard(BattleCardBase card, bool isEvolve)
	{
		if (card != null && !_selectingCards.Contains(card))
		{
			_selectingCards.Add(card);
		}
	}

	public void CompleteSelectCard(BattleCardBase card, bool isChoice = false)
	{
		SelectCard(card, IsSelectingForEvolve);
	}

	public void CancelSelect(bool isEvolve)
	{
		ClearSelect();
	}

	/// <summary>
	/// A target was picked for actCard's skill; with isComplete the pick is done. The user's pick
	/// ends its round's selection view, and the user's card is played (or evolved) with all its
	/// picks by the touch flow once the last is made (PlayCardProcessor, EvolutionCardProcessor);
	/// the opponent's completed pick plays it here.
	/// </summary>
	public VfxBase BattleCardSelect(BattleCardBase actCard, BattleCardBase selectedCard, bool isPlayer, bool isComplete)
	{
		var result = SequentialVfxPlayer.Create();
		if (isPlayer)
		{
			result.Register(Raise(OnPlayerBattleCardSelect));
		}
		SelectCard(selectedCard, IsSelectingForEvolve);
		if (isPlayer && isComplete)
		{
			result.Register(InstantVfx.Create(() => actCard.SelfBattlePlayer.BattleView.StopShowSelect(actCard, true, false)));
		}
		if (!isComplete || isPlayer)
		{
			return result;
		}
		var targets = _selectingCards.ToList();
		bool isEvolve = IsSelectingForEvolve;
		result.Register(isEvolve ? EvolutionCard(actCard, isPlayer, targets) : PlayCard(actCard, isPlayer, targets));
		return result;
	}

	/// <summary>
	/// The picking of actCard's skill targets is given up (isAct: its skill acted): the targets'
	/// highlight and the selection's side log end. The card goes back to the hand through the
	/// callers (ForceStopShowSelect, TouchControl.SelectCancelActCard). With isComplete the round
	/// had nothing to pick, so no selection was shown.
	/// </summary>
	public VfxBase SelectCancel(BattleCardBase actCard, bool isAct, bool isReturnHand, bool isComplete)
	{
		ClearSelect();
		if (actCard != null && !isComplete)
		{
			actCard.SelfBattlePlayer.BattleView.StopShowSelect(actCard, isAct, false);
		}
		return NullVfx.GetInstance();
	}

	static VfxBase Raise(Func<VfxBase> handlers)
	{
		if (handlers == null)
		{
			return NullVfx.GetInstance();
		}
		var result = SequentialVfxPlayer.Create();
		foreach (Func<VfxBase> handler in handlers.GetInvocationList())
		{
			result.Register(handler());
		}
		return result;
	}

	void ClearSelect()
	{
		SelectingCard = null;
		IsSelectingForEvolve = false;
		_selectingCards.Clear();
	}

	//=========================================================
	// Turn end
	//=========================================================

	/// <summary>
	/// The user ends the turn.
	/// </summary>
	public VfxBase PlayerTurnEnd(bool isTimeOut)
	{
		if (!_battleMgr.BattlePlayer.IsSelfTurn)
		{
			return NullVfx.GetInstance();
		}
		if (OnBeforePlayerTurnEnd != null)
		{
			OnBeforePlayerTurnEnd();
		}
		Recorder?.RecordTurnEnd();
		Sender(true)?.SendTurnEnd(isTimeOut, false);
		return TurnEndOperation(isTimeOut);
	}

	/// <summary>
	/// The side whose turn it is ends it.
	/// </summary>
	public VfxBase TurnEndOperation(bool isTimeOut)
	{
		if (_battleMgr.IsBattleEnd)
		{
			return NullVfx.GetInstance();
		}
		ClearSelect();
		if (OnTurnEnd != null)
		{
			OnTurnEnd();
		}
		return _battleMgr.TurnEnd();
	}
}
