using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Plays out one operation the server reported (a card played, an attack, an evolve, a pick of
/// targets) on the side that did it.
/// </summary>
public class NetworkOperationCollectionBase
{
	protected readonly NetworkBattleManagerBase _battleMgr;
	protected readonly OperateMgr _operateMgr;
	protected readonly NetworkBattleReceiver.ReceiveData _receivedData;
	protected readonly NetworkBattleData _networkBattleData;
	protected readonly bool _isPlayer;

	public NetworkOperationCollectionBase(NetworkBattleManagerBase battleMgr, OperateMgr operateMgr, NetworkBattleReceiver.ReceiveData receivedData, NetworkBattleData networkBattleData, bool isPlayer)
	{
		_battleMgr = battleMgr;
		_operateMgr = operateMgr;
		_receivedData = receivedData;
		_networkBattleData = networkBattleData;
		_isPlayer = isPlayer;
	}

	protected BattleCardBase ActingCard
	{
		get { return NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(_isPlayer), _receivedData.playCardIndex); }
	}

	protected List<BattleCardBase> TargetCards
	{
		get { return _receivedData.targetIndexes.Select(ToCard).Where(c => c != null).ToList(); }
	}

	/// <summary>
	/// The card of an index text, whose "p" stands for the sender's side.
	/// </summary>
	BattleCardBase ToCard(string indexText)
	{
		int index;
		return indexText.Length > 1 && int.TryParse(indexText.Substring(1), out index)
			? NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(indexText[0] == 'p' ? _isPlayer : !_isPlayer), index) : null;
	}

	/// <summary>
	/// Plays the skill selections and choices of the side's hand cards (the play) and of its
	/// cards in play (the evolution); one of each a battle, as a selection goes on over several
	/// messages.
	/// </summary>
	protected PlayHandCardReflection PlayCardAction
	{
		get
		{
			return _battleMgr.NetworkPlayCardAction ??= _battleMgr is NetworkReplayBattleMgr ? new ReplayPlayCardAction(_battleMgr, _operateMgr, _networkBattleData)
				: _battleMgr is NetworkWatchBattleMgr ? new WatchPlayCardAction(_battleMgr, _operateMgr, _networkBattleData) : new PlayHandCardReflection(_battleMgr, _operateMgr, _networkBattleData);
		}
	}

	protected InPlayCardReflection InPlayAction
	{
		get
		{
			return _battleMgr.NetworkInPlayAction ??= _battleMgr is NetworkReplayBattleMgr ? new ReplayInPlayAction(_battleMgr, _operateMgr)
				: _battleMgr is NetworkWatchBattleMgr ? new WatchInPlayAction(_battleMgr, _operateMgr)
				: _battleMgr.IsRecovery ? new RecoveryNetworkInPlayAction(_battleMgr, _operateMgr) : new InPlayCardReflection(_battleMgr, _operateMgr);
		}
	}

	/// <summary>
	/// Before a side's operation is played, its pending selections may have to be cancelled.
	/// </summary>
	protected virtual void CheckStateAndCancel(PlayHandCardReflection networkPlayCardAction, InPlayCardReflection networkInPlayAction, bool isPlayer)
	{
	}

	/// <summary>
	/// The side is aiming a card (the touch processors send it while the user drags, before an
	/// operation is decided; replay and recovery skip it): only the display follows the card, a
	/// cancel or a card only picked lets it go. No operation is carried out by a slide.
	/// </summary>
	public virtual void SlideObject()
	{
		var type = (NetworkBattleSender.SLIDE_OBJECT_TYPE)_receivedData.actionType;
		_battleMgr.SlideObjectReceiveCtrl.SlidingCard = type >= NetworkBattleSender.SLIDE_OBJECT_TYPE.Play && type < NetworkBattleSender.SLIDE_OBJECT_TYPE.Cancel ? ActingCard : null;
	}

	/// <summary>
	/// The side's decided play (on the targets picked, if any), attack or evolve.
	/// </summary>
	public virtual void PlayActionOperation(PlayActionType actionType)
	{
		CheckStateAndCancel(PlayCardAction, InPlayAction, _isPlayer);
		var card = ActingCard;
		var targets = TargetCards;
		if (card == null)
		{
			return;
		}
		switch (actionType)
		{
			case PlayActionType.Play:
				PlayCardAction.ReceivePlay(card, targets, _isPlayer);
				break;
			case PlayActionType.Attack:
				if (targets.Count > 0)
				{
					InPlayAction.AttackMove(card, targets[0], _isPlayer);
				}
				break;
			case PlayActionType.Evolve:
				InPlayAction.ReceiveEvolve(card, targets, _isPlayer);
				break;
		}
	}

	/// <summary>
	/// Targets were picked for a skill.
	/// </summary>
	public virtual void SelectObjectOperation()
	{
		foreach (var target in TargetCards)
		{
			_operateMgr.SelectCard(target, false);
		}
	}

	/// <summary>
	/// A step of a skill's target selection or choice, on the play (hand card) or the evolution.
	/// </summary>
	public virtual void SelectSkillOperation()
	{
		CheckStateAndCancel(PlayCardAction, InPlayAction, _isPlayer);
		ReceivePlayActionsReflectionBase action = _receivedData.isEvolve ? InPlayAction : PlayCardAction;
		var index = _receivedData.playCardIndex;
		switch ((NetworkBattleSender.SELECT_SKILL_OPERATION)_receivedData.actionType)
		{
			case NetworkBattleSender.SELECT_SKILL_OPERATION.StartSelect:
				action.StartSelect(index, _isPlayer);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.SelectCard:
				action.SelectCard(index, _receivedData.isSelfCard, _receivedData.isEvolve, _isPlayer);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect:
				action.CompleteSelectCard(index, _receivedData.isSelfCard, _receivedData.isEvolve, _isPlayer);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect:
				action.CancelSelect(_isPlayer);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.StartChoiceSelect:
				action.StartChoiceSelect(index, _isPlayer);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.SelectChoiceCard:
				var choiceCard = NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(_receivedData.isSelfCard ? _isPlayer : !_isPlayer), index);
				if (choiceCard != null)
				{
					action.SelectChoiceCard(choiceCard.CardId, _receivedData.isEvolve, _isPlayer);
				}
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteChoiceSelect:
				action.CompleteChoiceCard(TargetCards.Select(c => c.CardId).ToList(), false, _isPlayer);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.CancelChoiceSelect:
				action.CancelChoiceSelect(_isPlayer);
				break;
		}
	}

	/// <summary>
	/// The side is about to end its turn.
	/// </summary>
	public virtual void TurnEndReady()
	{
	}
}
