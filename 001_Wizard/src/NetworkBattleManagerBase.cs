using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Recovery;
using Wizard.Battle.View.Vfx;
using Wizard.BattleMgr;

/// <summary>
/// A battle against another user through the battle server: this client's operations are sent
/// with the NetworkSender, the server's messages come in through the receiver, and the server
/// judges the result.
/// </summary>
public abstract class NetworkBattleManagerBase : BattleMgrBase
{
	/// <summary>
	/// Counts how long this client has been cut off; past the limit the battle is lost.
	/// </summary>
	public class DisconnectToLoseChecker : NetworkBattleIntervalCheckerBase
	{
		bool _isDisconnect;

		public bool IsDisconnect()
		{
			return _isDisconnect;
		}

		public void SetIsDisconnect(bool isDisconnect)
		{
			_isDisconnect = isDisconnect;
		}
	}

	/// <summary>
	/// Checks the messages sent by this client against the operations they stand for.
	/// </summary>
	public class SendIntervalTrigger
	{
		public NetworkBattleDefine.NetworkBattleURI LastSentUri { get; private set; }

		public void SendDataCheck(NetworkBattleManagerBase manager, NetworkBattleDefine.NetworkBattleURI uri)
		{
			LastSentUri = uri;
			if (uri == NetworkBattleDefine.NetworkBattleURI.TurnEnd || uri == NetworkBattleDefine.NetworkBattleURI.TurnEndFinal)
			{
				manager.IsStopIntervalCheck = false;
			}
			if (uri == NetworkBattleDefine.NetworkBattleURI.Echo)
			{
				manager._isEchoWait = false;
			}
		}
	}

	/// <summary>
	/// Moves the opponent's hand card that the opponent drags.
	/// </summary>
	public class SlideObjectReceiver
	{
		public BattleCardBase SlidingCard { get; set; }

		public void CancelSlide()
		{
			SlidingCard = null;
		}
	}

	protected NetworkBattleManagerBase(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
	{
		NetworkSender = new NetworkBattleSender(this);
		networkBattleData = new NetworkBattleData(this);
		networkReceiver = new NetworkBattleReceiver(this);
		RegisterActionManager = new RegisterActionManager();
		disconnectToDispChecker = new OpponentDisconnectToDispChecker();
		opponentDisconnectToDispChecker = new OpponentDisconnectToDispChecker();
		disconnectToLoseChecker = new DisconnectToLoseChecker();
		SendIntervalTriggerMain = new SendIntervalTrigger();
		SlideObjectReceiveCtrl = new SlideObjectReceiver();
		OperateReceive = new OperateReceive(this, RegisterActionManager, OperateMgr, networkBattleData);
		JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.Default;
		PhaseCreator = contentsCreator != null ? contentsCreator.CreatePhaseCreator(this) : null;
		// The matching hands the agent's opponent events over to the battle.
		var agent = ToolboxGame.RealTimeNetworkBattle;
		if (agent != null)
		{
			agent.OnOpponentAlive += OpponentAliveCallback;
			agent.OnOpponentDisconnect += OpponentDisconnectCallback;
		}
		BattlePlayer.OnRecordingMulligan += (abandonCards, newCardIndexes) => RecoveryRecorder?.RecordPlayerMulliganReplaceCards(abandonCards, newCardIndexes);
	}

	public NetworkBattleSender NetworkSender { get; protected set; }
	public NetworkBattleData networkBattleData;
	protected NetworkBattleReceiver networkReceiver;
	public OperateReceive OperateReceive { get; protected set; }
	public RegisterActionManager RegisterActionManager { get; protected set; }
	protected NetworkBattleSetupCardEvent _networkBattleSetupCardEventBase;
	public OpponentDisconnectToDispChecker disconnectToDispChecker;
	public OpponentDisconnectToDispChecker opponentDisconnectToDispChecker;
	public DisconnectToLoseChecker disconnectToLoseChecker;
	public RecoveryToDispChecker recoveryToDispChecker;
	public TurnEndTimeController turnEndTimeController;
	public SendIntervalTrigger SendIntervalTriggerMain { get; private set; }
	public SlideObjectReceiver SlideObjectReceiveCtrl { get; private set; }
	public PlayHandCardReflection NetworkPlayCardAction { get; set; }
	public InPlayCardReflection NetworkInPlayAction { get; set; }
	public GameObject ESelectSkillSideLog;
	public NetworkBattleReceiver.RESULT_CODE JudgeResultReceiveCode { get; set; }
	public bool IsStopIntervalCheck { get; set; }
	bool _isEchoWait;
	bool _isNetworkBattleEnd;
	bool _isFinishBattleEffect;

	/// <summary>
	/// The turns of a network battle start when the server says so (its turn start message).
	/// </summary>
	protected override VfxBase StartFirstTurn()
	{
		return NullVfx.GetInstance();
	}

	/// <summary>
	/// The field the match was given (unless the player chose the simple stage).
	/// </summary>
	protected override int CreateBackgroundId()
	{
		return PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SIMPLE_STAGE) ? SIMPLE_STAGE_FIELD_ID : GameMgr.GetIns().GetNetworkUserInfoData().GetFieldId();
	}

	public NetworkBattleReceiver GetNetworkBattleReceiver()
	{
		return networkReceiver;
	}

	protected virtual bool isNetworkOepn()
	{
		var agent = ToolboxGame.RealTimeNetworkBattle;
		return agent != null && agent.isOpen();
	}

	/// <summary>
	/// Whether the operations of the server should be played now.
	/// </summary>
	protected virtual bool IsOperateReceiveCheck()
	{
		return !IsBattleEnd;
	}

	public bool IsEchoWait()
	{
		return _isEchoWait;
	}

	/// <summary>
	/// An echo goes to the server: the messages received after it wait until it is acknowledged
	/// (SendIntervalTrigger), when an agent sends it.
	/// </summary>
	public void StartEchoWait()
	{
		_isEchoWait = ToolboxGame.RealTimeNetworkBattle != null;
	}

	protected virtual NetworkOperationCollectionBase CreateNetworkOperationCollection(NetworkBattleReceiver.ReceiveData receivedData, bool isPlayer)
	{
		return new NetworkOperationCollectionBase(this, OperateMgr, receivedData, networkBattleData, isPlayer);
	}

	public NetworkOperationCollectionBase CreateOperationCollection(NetworkBattleReceiver.ReceiveData receivedData, bool isPlayer)
	{
		return CreateNetworkOperationCollection(receivedData, isPlayer);
	}

	public void ClearRegisterCardList()
	{
		networkBattleData.SetReceiveData(new NetworkBattleReceiver.ReceiveData());
	}

	//=========================================================
	// Turns and operations
	//=========================================================

	/// <summary>
	/// The user's turn begins: unless it is played back in a recovery, the server is told.
	/// </summary>
	public override VfxBase ControlTurnStartPlayer()
	{
		if (!IsRecovery)
		{
			SendTurnStart();
		}
		return base.ControlTurnStartPlayer();
	}

	/// <summary>
	/// The server is told that the user's turn begins (TurnStart), and through it the opponent.
	/// </summary>
	public virtual void SendTurnStart()
	{
		NetworkSender.SendTurnStart();
	}

	/// <summary>
	/// The player ends the turn: the server is told, the turn changes.
	/// </summary>
	public virtual void SendTurnEnd()
	{
		NetworkSender.SendTurnEnd(false, false);
		VfxMgr.RegisterSequentialVfx(OperateMgr.TurnEndOperation(false));
	}

	/// <summary>
	/// The setup of a card for the network: its skills are registered for the server's checks.
	/// </summary>
	public override void SetupCardEvent(BattleCardBase card)
	{
		base.SetupCardEvent(card);
		if (_networkBattleSetupCardEventBase != null)
		{
			_networkBattleSetupCardEventBase.SetupCardSkillEvent(card);
		}
	}

	/// <summary>
	/// The targets picked for a skill are recorded for a recovery.
	/// </summary>
	public virtual void RecoveryRecordSkillTarget(IEnumerable<BattleCardBase> targetCards)
	{
		var recorder = ContentsCreator != null ? ContentsCreator.RecoveryRecordManager : null;
		if (recorder != null)
		{
			recorder.RecordSkillTarget(targetCards);
		}
	}

	/// <summary>
	/// From now on the operations are recorded for a recovery.
	/// </summary>
	public void StartRecoveryRecording()
	{
		IsRecoveryRecording = true;
	}

	public bool IsRecoveryRecording { get; private set; }

	/// <summary>
	/// The recorder of the user's operations for a recovery; null while they are not recorded.
	/// </summary>
	public OperationRecorderBase RecoveryRecorder
	{
		get
		{
			var recordManager = IsRecoveryRecording && ContentsCreator != null ? ContentsCreator.RecoveryRecordManager as RecoveryRecordManagerBase : null;
			return recordManager != null ? recordManager.Recorder : null;
		}
	}

	/// <summary>
	/// The user's step in picking skill targets or a choice is recorded as the recovery sends it
	/// again (RecoveryDataHandler); a choice card picked alone is not recorded.
	/// </summary>
	public void RecordSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION operation, BattleCardBase card, bool isEvolve, List<BattleCardBase> skillTargets)
	{
		var recorder = RecoveryRecorder;
		if (recorder == null)
		{
			return;
		}
		switch (operation)
		{
			case NetworkBattleSender.SELECT_SKILL_OPERATION.StartSelect:
				recorder.RecordStartSelect(card, isEvolve);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.SelectCard:
				recorder.RecordSelect(card, isEvolve);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect:
				recorder.RecordCompleteSelect(card, isEvolve);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect:
				recorder.RecordCancelSelect(isEvolve);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.StartChoiceSelect:
				recorder.RecordStartChoice(card, isEvolve);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteChoiceSelect:
				recorder.RecordCompleteChoice(card, isEvolve, skillTargets);
				break;
			case NetworkBattleSender.SELECT_SKILL_OPERATION.CancelChoiceSelect:
				recorder.RecordCancelChoice(isEvolve);
				break;
		}
	}

	protected virtual void FirstRecoverySetting()
	{
	}

	protected virtual void SetupDisconnect()
	{
	}

	//=========================================================
	// Connection
	//=========================================================

	protected virtual void OpponentAliveCallback()
	{
		opponentDisconnectToDispChecker.SetIsDisconnect(false);
	}

	protected virtual void OpponentDisconnectCallback()
	{
		opponentDisconnectToDispChecker.SetIsDisconnect(true);
	}

	/// <summary>
	/// Whether the notice that the opponent is cut off shows.
	/// </summary>
	public bool IsDispOpponentDisconnect { get; private set; }

	protected virtual void DispOpponentDisconnect(bool isDisp)
	{
		IsDispOpponentDisconnect = isDisp;
	}

	/// <summary>
	/// While this client is cut off, touches stop and the notice shows.
	/// </summary>
	protected virtual void ControlDisconnectOffTouchAndView(bool flag)
	{
		IsStopOperate = flag;
	}

	public void BattleFinishToStopIntervalChecker()
	{
		IsStopIntervalCheck = true;
		disconnectToDispChecker.FinishChecker();
		opponentDisconnectToDispChecker.FinishChecker();
		disconnectToLoseChecker.FinishChecker();
	}

	public void BattleFinishToEffectClear()
	{
		ControlDisconnectOffTouchAndView(false);
	}

	public void ReceiveStop()
	{
		IsStopOperate = true;
	}

	/// <summary>
	/// The battle server failed: the battle ends with no contest.
	/// </summary>
	public void NodeErrorToNocontest()
	{
		JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.NoContest;
		SettingNetworkBattleEnd();
		FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS.Normal);
	}

	//=========================================================
	// End
	//=========================================================

	/// <summary>
	/// The result as this client sees it, Default while the battle goes on.
	/// </summary>
	public NetworkBattleReceiver.RESULT_CODE JudgeCurrentFinishStatus()
	{
		bool playerLost = BattlePlayer.Class != null && BattlePlayer.Class.Life <= 0;
		bool enemyLost = BattleEnemy.Class != null && BattleEnemy.Class.Life <= 0;
		if (playerLost && enemyLost)
		{
			return BattlePlayer.IsSelfTurn ? NetworkBattleReceiver.RESULT_CODE.LifeLose : NetworkBattleReceiver.RESULT_CODE.LifeWin;
		}
		if (playerLost)
		{
			return NetworkBattleReceiver.RESULT_CODE.LifeLose;
		}
		if (enemyLost)
		{
			return NetworkBattleReceiver.RESULT_CODE.LifeWin;
		}
		if (BattlePlayer.IsShortageDeck)
		{
			return NetworkBattleReceiver.RESULT_CODE.DeckoutLose;
		}
		if (BattleEnemy.IsShortageDeck)
		{
			return NetworkBattleReceiver.RESULT_CODE.DeckoutWin;
		}
		return NetworkBattleReceiver.RESULT_CODE.Default;
	}

	public FINISH_TYPE GetFinishTypeByStatus()
	{
		switch (JudgeResultReceiveCode)
		{
			case NetworkBattleReceiver.RESULT_CODE.RetireWin:
			case NetworkBattleReceiver.RESULT_CODE.RetireLose:
				return FINISH_TYPE.RETIRE;
			case NetworkBattleReceiver.RESULT_CODE.DeckoutWin:
			case NetworkBattleReceiver.RESULT_CODE.DeckoutLose:
				return FINISH_TYPE.DECK_OUT;
			case NetworkBattleReceiver.RESULT_CODE.SpecialWin:
			case NetworkBattleReceiver.RESULT_CODE.SpecialLose:
				return FINISH_TYPE.SPECIAL_WIN;
			case NetworkBattleReceiver.RESULT_CODE.DisconnectWin:
			case NetworkBattleReceiver.RESULT_CODE.DisconnectLose:
				return FINISH_TYPE.DISCONNECT;
			default:
				return FINISH_TYPE.NORMAL;
		}
	}

	/// <summary>
	/// The server's result arrived: the checks stop; the finish effect (FinishBattleEffect) follows.
	/// </summary>
	public void SettingNetworkBattleEnd()
	{
		if (_isNetworkBattleEnd)
		{
			return;
		}
		_isNetworkBattleEnd = true;
		BattleFinishToStopIntervalChecker();
	}

	/// <summary>
	/// Ends the battle with the result code, telling the server when it asks for it.
	/// </summary>
	protected virtual void FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS log, bool isWin = false, bool isNotRetry = false)
	{
		if (JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.Default)
		{
			JudgeResultReceiveCode = JudgeCurrentFinishStatus();
		}
		if (log != NetworkBattleSender.JUDGE_RESULT_STATUS.Normal)
		{
			NetworkSender.SendJudgeResult(log, isWin, isNotRetry);
		}
		switch (JudgeResultReceiveCode)
		{
			case NetworkBattleReceiver.RESULT_CODE.NoContest:
			case NetworkBattleReceiver.RESULT_CODE.Invalid:
				SettingResultUI_SpecialResultTypeText(BATTLE_RESULT_TYPE.CONSISTENCY);
				FinishBattleEffect(false);
				break;
			case NetworkBattleReceiver.RESULT_CODE.Default:
				break;
			default:
				FinishBattleEffect(GetFinishTypeByStatus() == FINISH_TYPE.RETIRE || GetFinishTypeByStatus() == FINISH_TYPE.DISCONNECT);
				break;
		}
	}

	/// <summary>
	/// The server's result (its judge result or battle finish) ends the battle through the
	/// manager's own finish (FinishBattleSend), which a watched or replayed battle makes its own.
	/// </summary>
	public void ReceiveBattleFinish()
	{
		SettingNetworkBattleEnd();
		FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS.Normal);
	}

	/// <summary>
	/// The result of the code (the locally judged one when none came, as a replay's finish) shows,
	/// once; with isDestroyClass the losing leader is destroyed first
	/// (a retire or a disconnect, where no damage killed it).
	/// </summary>
	public void FinishBattleEffect(bool isDestroyClass)
	{
		if (_isFinishBattleEffect)
		{
			return;
		}
		_isFinishBattleEffect = true;
		if (JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.Default)
		{
			JudgeResultReceiveCode = JudgeCurrentFinishStatus();
		}
		bool isWin = JudgeResultReceiveCode.ToString().EndsWith("Win");
		var result = SequentialVfxPlayer.Create();
		result.Register(isDestroyClass ? DeadClass(!isWin, GetFinishTypeByStatus()) : NullVfx.GetInstance());
		result.Register(InstantVfx.Create(() => InitiateGameEndSequence(isWin)));
		VfxMgr.RegisterSequentialVfx(result);
	}

	public void SettingResultUI_SpecialResultTypeText(BATTLE_RESULT_TYPE resultType)
	{
		// Only a consistency finish (no contest) changes the result screen; a win or loss shows as
		// such already.
		if (BattleResultControl != null && resultType == BATTLE_RESULT_TYPE.CONSISTENCY)
		{
			BattleResultControl.SetBattleFinishConsistency();
		}
	}

	public virtual void ReceiveRetire(bool isWin)
	{
		JudgeResultReceiveCode = isWin ? NetworkBattleReceiver.RESULT_CODE.RetireWin : NetworkBattleReceiver.RESULT_CODE.RetireLose;
		FinishBattleEffect(true);
	}

	public virtual void ReceiveSpecialWin(bool isWin)
	{
		JudgeResultReceiveCode = isWin ? NetworkBattleReceiver.RESULT_CODE.SpecialWin : NetworkBattleReceiver.RESULT_CODE.SpecialLose;
		FinishBattleEffect(false);
	}

	/// <summary>
	/// The player gives up: the server is told.
	/// </summary>
	public override void PlayRetire()
	{
		NetworkSender.SendRetire();
		ReceiveRetire(false);
	}

	/// <summary>
	/// The result phase follows the server's result (FinishBattleEffect), not the local judge.
	/// </summary>
	protected override bool IsJudgeEndingBattle { get { return false; } }

	/// <summary>
	/// In a network battle the server judges the end; this client only asks it to. A fallen
	/// leader's death plays here.
	/// </summary>
	public override VfxBase JudgeBattleResult()
	{
		if (JudgeCurrentFinishStatus() != NetworkBattleReceiver.RESULT_CODE.Default && !IsBattleEnd)
		{
			NetworkSender.SendJudge();
		}
		return base.JudgeBattleResult();
	}
}
