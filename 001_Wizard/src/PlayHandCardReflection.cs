using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Plays on this client what another user does with a card of the hand: the play, and the
/// targets or choice it picks for it; the server is told when a received play has been played.
/// </summary>
public class PlayHandCardReflection : ReceivePlayActionsReflectionBase
{
	protected readonly NetworkBattleData _networkBattleData;

	public PlayHandCardReflection(BattleMgrBase battleMgr, OperateMgr operateMgr, NetworkBattleData networkBattleData) : base(battleMgr, operateMgr)
	{
		_networkBattleData = networkBattleData;
	}

	protected override bool IsEvolve => false;

	/// <summary>
	/// A decided play received: it ends the card's selection if one is open, else the card is
	/// played on the targets it names (PlayActionMove) or without any (PlayMove).
	/// </summary>
	public void ReceivePlay(BattleCardBase card, List<BattleCardBase> targetCards, bool isPlayer)
	{
		if (CompleteBySelection(card, isPlayer))
		{
			return;
		}
		if (targetCards.Count > 0)
		{
			PlayActionMove(card, targetCards, isPlayer);
		}
		else
		{
			PlayMove(card, isPlayer);
		}
	}

	/// <summary>
	/// The card is set out of the hand and played with the choice made.
	/// </summary>
	protected virtual void PlayMove(BattleCardBase playedCard, bool isPlayer = false, List<int> choiceId = null, bool isChoice = false)
	{
		_battleMgr.VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(
			_operateMgr.InitSetCard(playedCard, isPlayer, false, isChoice),
			_operateMgr.PlayCard(playedCard, isPlayer, choiceId: choiceId)));
		SendEcho(playedCard, PlayActionType.Play);
	}

	/// <summary>
	/// The card is played on the targets picked.
	/// </summary>
	protected virtual void PlayActionMove(BattleCardBase receivedCard, List<BattleCardBase> targetCards, bool isPlayer = false, List<int> choiceId = null)
	{
		_battleMgr.VfxMgr.RegisterSequentialVfx(_operateMgr.PlayCard(receivedCard, isPlayer, targetCards, choiceId: choiceId));
		SendEcho(receivedCard, PlayActionType.Play);
	}

	/// <summary>
	/// Tells the server the opponent's received action has been played (a recovery echoes only the
	/// last, once it has played the log back).
	/// </summary>
	protected virtual void SendEcho(BattleCardBase receivedCard, PlayActionType actionType)
	{
		var networkBattleMgr = _battleMgr as NetworkBattleManagerBase;
		if (networkBattleMgr != null && networkBattleMgr.NetworkSender != null && !receivedCard.IsPlayer && !networkBattleMgr.IsRecovery)
		{
			networkBattleMgr.NetworkSender.SendEcho(receivedCard.Index, (int)actionType);
		}
	}

	protected override VfxBase CreateAfterSelectVfx(BattleCardBase actingCard, List<int> selectedChoiceCardIds, bool isPlayer = true)
	{
		return _operateMgr.PlayCard(actingCard, isPlayer, new List<BattleCardBase>(_selectedCards), choiceId: selectedChoiceCardIds);
	}
}
