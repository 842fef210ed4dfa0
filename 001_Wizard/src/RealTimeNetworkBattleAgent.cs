/*
 * Runs one client's side of a real-time network battle. It keeps a matching status that only moves
 * forward until it reaches Disconnected, and it tags each send with a category taken from its URI.
 * Received messages are first parsed by SetNetworkInfo into game-wide self, opponent, deck and
 * turn data. They then go either to the OnMatchingReceiveUri listener or to the battle manager's
 * receiver. Opponent liveness comes from _gungnir events, partly through a NetworkStatus object
 * whose callbacks are re-raised as public actions. To finish, the code stops the battle, sends the
 * finish task, and in that send's callback ends the battle, plays the finish effects and destroys
 * the object.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Recovery;
using Wizard.RoomMatch;
using static Wizard.RoomMatch.PlayerController;

public class RealTimeNetworkBattleAgent : RealTimeNetworkAgent
{
	/// <summary>
	/// Statuses are compared with &lt; and &gt;=, so their numeric order is part of the logic.
	/// SetCurrentMatchingStatus only raises the value: after Loaded (40), a request for Entry (20)
	/// is rejected and logged.
	/// </summary>
	public enum MatchingStatus
	{
		OffLine = 0,
		Connect = 10,
		Entry = 20,
		Matched = 30,
		Loaded = 40,
		Prepared = 50,
		PreparedOppoMulligan = 51,
		Play = 70,
		Disconnected = 80,
		RoomRady = 90,
		Room = 100,
	}
	private NetworkBattleManagerBase _networkBattleManager;
	public Action<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>> OnMatchingReceiveUri;
	public Action<NetworkBattleDefine.NetworkBattleURI> OnEmit;
	public Action OnOpponentAlive;
	public Action OnOpponentConnect;
	public Action OnOpponentDisconnect;
	public Action OnOpponentReceiveDisconnect;
	public Action OnOpponentOffLine;
	public Action OnOpponentTimeOut;
	/// <summary>
	/// Created in InitializePlayerNetworkStatus. IsOpponentDisconnected and InitializeGungnir both
	/// read it, so it must exist before either is used.
	/// </summary>
	protected NetworkStatus opponentNetworkStatus;
	/// <summary>
	/// Start of the prepared phase, stored as DateTime ticks by StartPreparedStartTimer.
	/// GetPreparedStartTimer turns it into milliseconds.
	/// </summary>
	long battlePreparedStart_Ticks;
	/// <summary>
	/// Set by EndRecovery when recovery failed. FinishBattleTask then returns without sending
	/// anything.
	/// </summary>
	bool _notSendFinishTask;
	/// <summary>
	/// Latches on the first call to FinishResultSuccses, so a repeated callback does no further
	/// work.
	/// </summary>
	bool _isFinishResultSuccses;
	private BattleFinishSendBase _battleFinishSendBase;

	/// <summary>
	/// Static and consumed by FinishBattleTask, which hands it to SendMatchingFinish and then
	/// clears it to null.
	/// </summary>
	public static FinishTaskBase _finishTaskBase;

	public RealTimeNetworkBattleAgent.MatchingStatus CurrentMatchingStatus { get; private set; }

	public bool IsOpponentDisconnected
	{
		get { return !this.opponentNetworkStatus.IsAlive; }
	}

	protected override void Awake()
	{
		base.Awake();

		// DontDestroyOnLoad keeps this agent alive across scene loads. Its end of life comes
		// through DestroyObj at the end of FinishResultSuccses.
		Wizard.ToolboxGame.SetRealTimeNetworkBattle(this);

		DontDestroyOnLoad(gameObject);
	}

	protected override void InitializePlayerNetworkStatus()
	{
		base.InitializePlayerNetworkStatus();
		this.opponentNetworkStatus = new NetworkStatus();
		this.opponentNetworkStatus.OnConnect += new Action(this.OnOpponentConnectCallback);
		this.opponentNetworkStatus.OnDisconnect += new Action(this.OnOpponentDisconnectCallback);
		this.opponentNetworkStatus.OnReceiveDisconnect += new Action(this.OnOpponentReceiveDisconnectCallback);
		// This second handler on the same event marks the manager's opponent-disconnect display
		// checker. The null check covers a disconnect that arrives before SetNetworkBattleMgr has
		// been called.
		this.opponentNetworkStatus.OnReceiveDisconnect += new Action(() => {
			if (_networkBattleManager != null)
			{
				_networkBattleManager.opponentDisconnectToDispChecker.SetIsDisconnect(true);
			}
		});
		this.opponentNetworkStatus.OnAlive += new Action(this.OnOpponentAliveCallback);
	}

	protected override void InitializeGungnir()
	{
		base.InitializeGungnir();
		// Alive and disconnect signals update the opponent status object, whose own events were
		// hooked in InitializePlayerNetworkStatus. Offline and timeout go straight to the public
		// actions.
		this._gungnir.OnOpponentAlive += new Action(this.opponentNetworkStatus.ToKeepAlive);
		this._gungnir.OnOpponentDisconnect += new Action(this.opponentNetworkStatus.ToDisconnect);
		this._gungnir.OnOpponentOffLine += new Action(OnOnOpponentOffLineCallback);
		this._gungnir.OnOpponentTimeOut += new Action(OnOnOpponentTimeOutCallback);
	}

	void OnOpponentConnectCallback()
	{
		NetworkLogger.LogInfo("Opponent Connect");
		Cute.EventExtension.Call(this.OnOpponentConnect);
	}

	void OnOpponentDisconnectCallback()
	{
		NetworkLogger.LogInfo("Opponent Disconnect");
		Cute.EventExtension.Call(this.OnOpponentDisconnect);
	}

	void OnOpponentReceiveDisconnectCallback()
	{
		NetworkLogger.LogInfo("Opponent Disconnect");
		Cute.EventExtension.Call(this.OnOpponentReceiveDisconnect);
	}

	void OnOnOpponentOffLineCallback()
	{
		NetworkLogger.LogInfo("Opponent OffLine");
		Cute.EventExtension.Call(this.OnOpponentOffLine);
	}

	void OnOnOpponentTimeOutCallback()
	{
		NetworkLogger.LogInfo("Opponent TimeOut");
		Cute.EventExtension.Call(this.OnOpponentTimeOut);
	}

	protected virtual void OnOpponentAliveCallback()
	{
		Cute.EventExtension.Call(this.OnOpponentAlive);
	}

	public override bool IsPlayReceiveDataOk(string uri = null, bool isWatchCheck = false)
	{
		// Unless this is a watch check, data is held back while Disconnected or before Loaded. For
		// example, Matched (30) is refused and Loaded (40) passes.
		if (!isWatchCheck)
		{
			if (this.CurrentMatchingStatus == MatchingStatus.Disconnected)
			{
				return false;
			}

			if (this.CurrentMatchingStatus < MatchingStatus.Loaded)
			{
				return false;
			}
		}

		// With a manager set, data also waits while VFX are still playing. Outside watch battles
		// it also waits while the manager is waiting for an echo.
		if (_networkBattleManager != null)
		{
			if (!_networkBattleManager.VfxMgr.IsEnd)
			{
				return false;
			}
			else if (!GameMgr.GetIns().IsWatchBattle)
			{
				if (this._networkBattleManager.IsEchoWait())
				{
					return false;
				}
			}
		}

		return base.IsPlayReceiveDataOk(uri, false);
	}

	protected override void PlayReceiveData()
	{
		// In the room states the base class handles every message. Otherwise only a front message
		// with a battle URI is played, and only when a manager is set.
		if (this.CurrentMatchingStatus == MatchingStatus.RoomRady || this.CurrentMatchingStatus == MatchingStatus.Room)
		{
			base.PlayReceiveData();
		}
		else
		{
			var frontData = this.stockReceiveMessageMgr.GetFrontData();
			if (frontData != null)
			{
				string uri = string.Empty;
				uri = frontData[RECEIVE_URI].ToString();
				if (Enum.IsDefined(typeof(NetworkBattleDefine.NetworkBattleURI), uri) && _networkBattleManager != null)
				{
					base.PlayReceiveData();
				}
				else
				{
					// A front message that cannot be played is removed from the stock, so the next
					// message can come to the front.
					this.stockReceiveMessageMgr.RemoveSelectData(frontData);
				}
			}
		}
	}

	public void SetNetworkBattleMgr(NetworkBattleManagerBase mgr)
	{
		_networkBattleManager = mgr;
	}

	/// <summary> エミット失敗時 </summary>
	protected override void OnEmitTimeOut()
	{
		// Without a manager or its disconnect-to-lose checker, every emit failure is logged. With
		// them, a failure is logged only while not disconnected and the player is still alive.
		if (_networkBattleManager == null || _networkBattleManager.disconnectToLoseChecker == null)
		{
			if (this.isEmitError)
			{
				LocalLog.AccumulateLastTraceLog("Emit Error");
			}
			else
			{
				LocalLog.AccumulateLastTraceLog("Emit TimeOut");
			}
		}
		else
		{
			if (!_networkBattleManager.disconnectToLoseChecker.IsDisconnect() && this.playerNetworkStatus.IsAlive)
			{
				if (this.isEmitError)
				{
					LocalLog.AccumulateLastTraceLog("Emit Error");
				}
				else
				{
					LocalLog.AccumulateLastTraceLog("Emit TimeOut");
				}
			}
		}
	}

	/// <summary> バトル開始時間取得 </summary>
	public void StartPreparedStartTimer(DateTime nowTimer)
	{
		this.battlePreparedStart_Ticks = nowTimer.Ticks;
	}

	/// <summary> バトル開始時間取得 </summary>
	public int GetPreparedStartTimer()
	{
		// Elapsed time since StartPreparedStartTimer, cast to int milliseconds.
		return (int)NetworkUtility.GetTimeSpanMilliSecond(this.battlePreparedStart_Ticks);
	}

	protected override void ProcessingRecivedData(Dictionary<string, object> receivedMessage)
	{
		// Matching URIs go straight to PlayReceiveData and skip the base class's processing.
		if (this.IsMatchingURI(receivedMessage[RECEIVE_URI].ToString()))
		{
			this.PlayReceiveData(receivedMessage);
		}
		else
		{
			base.ProcessingRecivedData(receivedMessage);
		}
    }

    /// <summary>
    /// 受け取ったSynchronizeData内の各値を読み取る
    /// </summary>
    public void SetNetworkInfo(Dictionary<string, object> synchronizeData, ref NetworkBattleDefine.NetworkBattleURI receiveUri)
    {
        //各コミュニケーションごとにセットしてくる値が違うのでforeachで回してセットする
        foreach (KeyValuePair<string, object> pair in synchronizeData)
        {
            // Keys are handled in dictionary enumeration order. "selfInfo" and "oppoInfo" read
            // receiveUri, so they see the parsed URI only if RECEIVE_URI was enumerated before
            // them; otherwise they see the caller's value, which is None from PlayReceiveData.
            switch (pair.Key)
            {
                case "Reconnect":   //エラーの場合は再起動するので処理を無視する
                    break;
                case RECEIVE_URI:
                    string ReceiveUriData = pair.Value.ToString();
                    if (Enum.IsDefined(typeof(NetworkBattleDefine.NetworkBattleURI), ReceiveUriData))
                    {
                        receiveUri = (NetworkBattleDefine.NetworkBattleURI)Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), ReceiveUriData);
                        // A Matched message resets the self info before any later "selfInfo" key
                        // fills it.
                        if (ReceiveUriData == NetworkBattleDefine.NetworkBattleURI.Matched.ToString())
                        {
                            GameMgr.GetIns().InitializeSelfInfo();
                        }
                    }
                    else if (Enum.IsDefined(typeof(ROOM_URI), ReceiveUriData))
                    {
						//ルームバトルの場合は、ここでは何もしない
                        return;
                    }
                    else
                    {
                        //ありえない値が入ってきた場合(暗号化が合っていない場合と不正データの入力で)
                        return;
                    }

                    break;
                case "selfInfo":
                    var tmpType = pair.Value as Dictionary<string, object>;
                    // Any URI other than BattleStart applies the full self info and sets
                    // _isBattleStart. BattleStart uses the battle-start setter and copies the
                    // class id into the two-pick draft data.
                    if (receiveUri != NetworkBattleDefine.NetworkBattleURI.BattleStart)
                    {
                        this._isBattleStart = true;
                        GameMgr.GetIns().SettingSelfInfo(tmpType, false);
                    }
                    else
                    {
                        GameMgr.GetIns().SettingBattleStartSelfInfo(tmpType);
                        Wizard.Data.RoomTwoPickBeforeBattleInfo.SelfInfoClasIdCopyTwoPickDraftData();
                    }
                    break;
                case "selfDeck":
                    GameMgr gameMgr = GameMgr.GetIns();
                    List<object> deckContents = pair.Value as List<object>;
                    // The deck size is set from the list count before the deck itself. A value
                    // that is not a List<object> makes Count throw, and PlayReceiveData catches
                    // that as AbnormalData.
                    gameMgr.GetDataMgr().SetDeckMaxCount(deckContents.Count, true);
                    gameMgr.SettingSelfDeck(pair.Value as List<object>);
                    break;
                case "oppoDeckList":
                    // The opponent's deck in the same shape, so that both clients hold both decks.
                    GameMgr.GetIns().GetNetworkUserInfoData().SetOppoDeck(pair.Value as List<object>);
                    break;
                case "turnState":
                    // Convert.ToInt32 accepts any numeric boxing of the turn state. GetTurnState
                    // treats 0 as true.
                    GameMgr.GetIns().GetNetworkUserInfoData().TurnState = System.Convert.ToInt32(pair.Value);
                    break;
                case "oppoInfo":
                    var tmpTypeOppo = pair.Value as Dictionary<string, object>;
                    // Same split as "selfInfo": BattleStart uses the battle-start setter for the
                    // opponent.
                    if (receiveUri != NetworkBattleDefine.NetworkBattleURI.BattleStart)
                    {
                        GameMgr.GetIns().SettingOpponentInfo(tmpTypeOppo, false);
                    }
                    else
                    {
                        GameMgr.GetIns().SettingBattleStartOpponentInfo(tmpTypeOppo);
                    }
                    break;
                case "bid":
                    bid = pair.Value.ToString();
                    break;
            }
        }
    }

	/// <summary>
	/// フィニッシュしたデータを処理する
	/// </summary>
	/// <param name="synchronizeData">JSONからデシリアライズしたディクショナリデータ</param>
	public override void PlayReceiveData
	(
		Dictionary<string, object> synchronizeData
	)
	{
		// The base class sees the message first. Parsing and dispatch follow.
		base.PlayReceiveData( synchronizeData );
		NetworkBattleDefine.NetworkBattleURI receiveUri = NetworkBattleDefine.NetworkBattleURI.None;
		bool isException = false;
		try
		{
			this.SetNetworkInfo( synchronizeData, ref receiveUri );
		}
		catch ( Exception e )
		{
			LocalLog.AccumulateTraceLog( "AbnormalData :" + e );
			isException = true;
		}

		// The URI is logged even after a parse exception, so the trace shows how far parsing got.
		if ( NetworkBattleGenericTool.IsLogURI( receiveUri ) )
		{
			LocalLog.AccumulateLastTraceLog( "PlayReceiveData:" + receiveUri.ToString() );
		}

		if ( isException )
		{
			return;
		}

		if ( CurrentMatchingStatus == MatchingStatus.Disconnected )
		{
			return;
		}

		// Before Prepared, every message goes to the matching listener. For example, a BattleStart
		// that arrives at Matched (30) is handled by the listener, not by the battle receiver.
		if ( CurrentMatchingStatus < MatchingStatus.Prepared )
		{
			if ( OnMatchingReceiveUri != null )
			{
				OnMatchingReceiveUri( receiveUri, synchronizeData );
			}
		}
		else
		{
			if ( Enum.IsDefined( typeof( NetworkBattleDefine.NetworkBattleURI ), receiveUri ) && _networkBattleManager != null )
			{
				// The receiver also gets whether the message carries a sequence number and whether
				// it is the user's own, from IsSelfData.
				_networkBattleManager.GetNetworkBattleReceiver().ReceivedMessage( receiveUri, IsDataHaveSequenceNumber( synchronizeData ), synchronizeData, IsSelfData( synchronizeData ) );
			}
		}
	}

	/// <summary>
	/// Whether the message is the user's own (its "vid" is the user's viewer id), as the recovery,
	/// watch and replay handlers tell the sides apart.
	/// </summary>
	bool IsSelfData(Dictionary<string, object> synchronizeData)
	{
		object vid;
		// A message without "vid" counts as not the user's own.
		return synchronizeData.TryGetValue("vid", out vid) && Convert.ToInt32(vid) == GameMgr.GetIns().GetNetworkUserInfoData().GetSelfViewerId();
	}

	protected override void OnDestroy()
	{
		OnMatchingReceiveUri = null;
		OnEmit = null;
		OnOpponentAlive = null;
		OnOpponentConnect = null;
		OnOpponentDisconnect = null;
		base.OnDestroy();
	}

	public void SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus status)
	{
		// Once Disconnected, every change is ignored until InitCurrentMatchingStatus.
		if (CurrentMatchingStatus == MatchingStatus.Disconnected) { return; }

		if (CurrentMatchingStatus >= status)
		{
			LocalLog.AccumulateTraceLog("SetCurrentMatchingStatus Old" + CurrentMatchingStatus + " " + status);
			return;
		}

		CurrentMatchingStatus = status;
	}

	/// <summary>
	/// ステップ開始前番兵値を入れるように
	/// </summary>
	public void InitCurrentMatchingStatus()
	{
		// The only path shown here that moves the status back down, including out of Disconnected.
		CurrentMatchingStatus = MatchingStatus.OffLine;
	}

	public void EmitMsgPack(
		NetworkBattleDefine.NetworkBattleURI uri, 
		Dictionary<string, object> info = null, 
		Action onFinishedSend = null, 
		bool isGetableAck = true, 
		int fixedSeqNumber = -1, 
		bool isStockData = true
	)
	{
		if (uri == NetworkBattleDefine.NetworkBattleURI.InitRoomBattle)
		{
			// InitRoomBattle restarts the sequence numbering before it is sent.
			ResetSequenceNo();
		}

		// OnEmit fires before the disconnect check, so listeners hear even about emits that are
		// then dropped.
		if (OnEmit != null) { this.OnEmit(uri); }
		// BattleFinish and TurnEndFinal are still sent after the status becomes Disconnected.
		// Every other URI is dropped and logged.
		if (uri == NetworkBattleDefine.NetworkBattleURI.BattleFinish || uri == NetworkBattleDefine.NetworkBattleURI.TurnEndFinal)
		{
			// バトル終了時のみ
		}
		else if (this.CurrentMatchingStatus == MatchingStatus.Disconnected)
		{
			LocalLog.AccumulateLastTraceLog("EmitMsgPack Disconnected " + uri.ToString());
			return;
		}

		// A battle URI gets the battle category, InitNetwork gets general, and any other matching
		// URI gets matching.
		RealTimeNetworkAgent.EmitCategory emitCategory = EmitCategory.battle;
		if (!IsMatchingURI(uri.ToString()))
		{
			emitCategory = EmitCategory.battle;
		}
		else if (uri == NetworkBattleDefine.NetworkBattleURI.InitNetwork)
		{
			emitCategory = EmitCategory.general;
		}
		else
		{
			emitCategory = EmitCategory.matching;
		}

		base.EmitMsgPack(uri.ToString(), emitCategory, info, onFinishedSend, isGetableAck, isStockData, fixedSeqNumber);
	}

	public int GetSelfClassId()
	{
		DataMgr dmgr = GameMgr.GetIns().GetDataMgr();
		return dmgr.GetPlayerClassId();
	}

	public int isFirstPlayer()
	{
		int first = GameMgr.GetIns().GetNetworkUserInfoData().TurnState;
		return first;
	}

	public bool GetTurnState()
	{
		bool state = (0 == GameMgr.GetIns().GetNetworkUserInfoData().TurnState) ? true : false;
		return state;
	}

	public void FinishBattleTask()
	{
		// Because StopNetworkBattle sets Disconnected, a second call stops at the Disconnected
		// check below and sends nothing.
		if (_notSendFinishTask)
		{
			LocalLog.AccumulateLastTraceLog("Finsish BattleTask Error");
			return;
		}

		if (this.CurrentMatchingStatus == MatchingStatus.Disconnected)
		{
			LocalLog.AccumulateLastTraceLog("FinishBattleTask Disconnected");
			return;
		}

		this.StopNetworkBattle(true);

		if (_battleFinishSendBase == null)
		{
			// Created once and reused for any later finish.
			_battleFinishSendBase = new BattleFinishSendBase(_networkBattleManager);
		}

		_battleFinishSendBase.SendMatchingFinish(_finishTaskBase, FinishResultSuccses);

		_finishTaskBase = null;
	}

	void FinishResultSuccses(Cute.NetworkTask.ResultCode result)
	{
		if (_isFinishResultSuccses)
		{
			return;
		}

		_isFinishResultSuccses = true;

		_networkBattleManager.SettingNetworkBattleEnd();

		StopNetworkBattle(false);

		var code = _networkBattleManager.JudgeResultReceiveCode;
		bool flag = false;
		// Disconnect, first-card, turn-end, turn-start and retire results play the finish effect
		// with flag true. All other codes use false.
		switch (code)
		{
			case NetworkBattleReceiver.RESULT_CODE.DisconnectWin:
			case NetworkBattleReceiver.RESULT_CODE.DisconnectLose:
			case NetworkBattleReceiver.RESULT_CODE.FirstcardWin:
			case NetworkBattleReceiver.RESULT_CODE.FirstcardLose:
			case NetworkBattleReceiver.RESULT_CODE.TurnendWin:
			case NetworkBattleReceiver.RESULT_CODE.TurnstartWin:

				flag = true;
				break;
		}

		switch (code)
		{
			case NetworkBattleReceiver.RESULT_CODE.RetireWin:
			case NetworkBattleReceiver.RESULT_CODE.RetireLose:
				flag = true;
				break;
		}

		_networkBattleManager.FinishBattleEffect(flag);

		// NotMyPageSend runs for every code except NoContest, DisconnectWin, DisconnectLose,
		// Invalid, TurnendWin and TurnstartWin. For example, RetireWin triggers it.
		switch (code)
		{
			case NetworkBattleReceiver.RESULT_CODE.NoContest:
			case NetworkBattleReceiver.RESULT_CODE.DisconnectWin:
				break;
			default:
				if (code != NetworkBattleReceiver.RESULT_CODE.DisconnectLose
				&& code != NetworkBattleReceiver.RESULT_CODE.Invalid
				&& code != NetworkBattleReceiver.RESULT_CODE.TurnendWin
				&& code != NetworkBattleReceiver.RESULT_CODE.TurnstartWin)
				{
					TaskManager.GetInstance().NotMyPageSend();
				}
				break;
		}

		if (code == NetworkBattleReceiver.RESULT_CODE.NoContest)
		{
			Wizard.LocalLog.SendLastTraceLog(null);
		}

		// Strings in _trySerializeList are joined into one trace entry, and the list is emptied.
		if (_trySerializeList.Any())
		{
			string str = string.Empty;
			for (int i = 0; i < _trySerializeList.Count; i++)
			{
				str += _trySerializeList[i];
			}

			LocalLog.AccumulateTraceLog(str);
			_trySerializeList.Clear();
		}

		// Runs last, after all manager calls that need this agent.
		DestroyObj();
	}

	public void CreateGoTitleDialog()
	{
		var dialogBase = UIManager.GetInstance().CreateDialogClose();
		dialogBase.SetSize(DialogBase.Size.M);
		dialogBase.SetTitleLabel(Data.SystemText.Get("System_0003"));
		dialogBase.SetText(Data.SystemText.Get("System_0005"));
		dialogBase.AddButton(DialogBase.ButtonType.BackToTitle);
		// Depth 5000 and a disabled fade button keep this dialog on top. It cannot be dismissed by
		// tapping outside.
		dialogBase.SetPanelDepth(5000);
		dialogBase.SetFadeButtonEnabled(false);
	}

	/// <summary>
	/// メインスレッドでのみ実行する = インプットコントローラーが受け取ってる時カスをかまないように
	/// </summary>
	public void CallMaintenanceError()
	{
		this.ShowMaintenanceError();
	}

	protected override void ShowMaintenanceError()
	{
		// Maintenance errors are suppressed before Prepared and shown only during the battle
		// itself.
		if (CurrentMatchingStatus < MatchingStatus.Prepared) { return; }
		base.ShowMaintenanceError();
	}

	/// <summary> リカバリ開始時の情報更新</summary>
	/// <param name="battleId">リカバリ対象のバトルID</param>
	/// <param name="maxSequenceNumber">リカバリ対象のバトルにおいて受信したシーケンス値の最大値</param>
	/// <param name="currentSequenceNumber">処理していないデータのシーケンス値の最大値(collectStockedData()が送信したシーケンス値)</param>
	public override void StartRecovery(string battleId, int maxSequenceNumber, int currentSequenceNumber)
	{
		base.StartRecovery(battleId, maxSequenceNumber, currentSequenceNumber);
	}

	/// <summary> リカバリ終了時に行う処理 </summary>
	public override void EndRecovery()
	{
		base.EndRecovery();

		// A failed recovery stops FinishBattleTask from sending a finish result.
		if (RecoveryManagerBase.failedRecoveryFlag)
		{
			this._notSendFinishTask = true;
		}
	}

	public override void GetRecoveryInfo(out string battleId, out int maxSequenceNumber, out int currentSequenceNumber, out int turnState_)
	{
		base.GetRecoveryInfo(out battleId, out maxSequenceNumber, out currentSequenceNumber, out turnState_);

		// The turn state replaces whatever the base class returned with the value from the network
		// user info.
		turnState_ = GameMgr.GetIns().GetNetworkUserInfoData().TurnState;
	}

	/// <summary>通信対戦を終了する</summary>
	/// <param name="isNotCloseWindow">ウィンドウを閉じるか否か</param>
	public override void StopNetworkBattle(bool isNotCloseWindow = false)
	{
		// The status is set first, so receive checks and most emits already see Disconnected while
		// the rest of the teardown runs.
		SetCurrentMatchingStatus(MatchingStatus.Disconnected);

		LocalLog.AccumulateLastTraceLog("StopNetworkBattle");

		StopAllCoroutines();
		base.StopNetworkBattle(isNotCloseWindow);
		this._gungnir.Stop();

		if (_networkBattleManager != null)
		{
			// Blocks card interaction right away. The manager's interval checks, effects and
			// receiving are then stopped.
			_networkBattleManager.VfxMgr.RegisterImmediateVfx<CanNotTouchCardVfx>(new CanNotTouchCardVfx() );
			_networkBattleManager.BattleFinishToStopIntervalChecker();
			_networkBattleManager.BattleFinishToEffectClear();
			_networkBattleManager.ReceiveStop();
		}

		ManagerClose();
		if (!isNotCloseWindow)
		{
			UIManager.GetInstance().dialogAllClear();
		}

		// OnHideNotShowが呼ばれて消えてるとこもあるから
		if ( BattleMgrBase.GetIns() != null )
		{
			BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.OffNotHideAndNotCreate();
			BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.HideAlertDialogue();
		}
	}

	/// <summary>
	/// バトルの録画をバトル開始時から行う。
	/// </summary>
	public void StartRecoveryRecording()
	{
		// Needs SetNetworkBattleMgr to have been called, since the manager is used without a null
		// check.
		_networkBattleManager.StartRecoveryRecording();
	}
}
