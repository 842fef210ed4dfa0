/*
 * Rebuilds a network battle after a reconnect, in two phases. First, the messages listed in the
 * recovery info's play list are stocked by sequence number. A coroutine then replays them one per
 * frame through the battle receiver. Along the way it tracks the last URI that counts for the
 * sequence, who sent it, the last judge result and the message timestamps. Once the replay catches
 * up, or reaches a final turn end, battle finish or retire, CompleteRecovery stops it, decides
 * what to send and which effects to queue, and may replay local operations from the recovery log
 * before restoring the turn timer. Acknowledgement handlers on OnAck, backed by a 10-second
 * timeout, raise OnCompleteRecovery.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//========================================
using UnityEngine;

//========================================
using Cute;
using Wizard.Battle.Recovery;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;


namespace Wizard.Battle.Recovery
{
	public class RecoveryDataHandler
	{

		/// <summary>
		/// Highest sequence number seen by ParseBattleWatchData. It only ever rises: stocked
		/// sequences 3, 5, 4 leave it at 5. The replay loop does not read it; it asks the stock
		/// manager instead.
		/// </summary>
		public int receivedMaxSequenceNum { get; protected set; }

		/// <summary>
		/// Buffers received messages keyed by "seq". Its SequenceAlreadyNumber is the last number
		/// replayed; the replay always asks it for that number plus one.
		/// </summary>
		protected StockReceiveMgr stockReceiveMessageMgr = new StockReceiveMgr(SEQ_KEY);
		protected bool isEmitEnterRoom = false;

		protected NetworkStandardBattleMgr _networkBattleMgr;
		/// <summary>
		/// Handle of the StockDataPlayer coroutine, kept so that Stop can end the replay.
		/// </summary>
		protected Coroutine _coroutineInBattle;
		/// <summary>
		/// Keys read from every stocked message: the sender's viewer id, the URI name parsed into
		/// NetworkBattleURI, and a timestamp that GetCulculateWaitTime reads as micro Unix time.
		/// </summary>
		protected const string DATA_PARAM_VID  = "vid";
		protected const string DATA_PARAM_URI  = "uri";
		protected const string DATA_PARAM_TIME = "time";


		// ------------------------------------
		// --- FIELDS -- SEQUENCE ACTION UNIT
		// ------------------------------------
		private NetworkBattleDefine.NetworkBattleURI _hasSequenceUri;

		/// <summary>
		/// Result of the last JudgeResult message. When it is zero, that JudgeResult does not
		/// become the sequence URI, and the battle-finish branch in CompleteRecovery is not taken.
		/// </summary>
		private int _hasSequenceResult;

		/// <summary>
		/// Whether the message that last set _hasSequenceUri came from this client's own viewer id.
		/// </summary>
		private bool _isPlayerSend;

		/// <summary>
		/// Recomputed from each opponent message. It is true when the real-time battle reports the
		/// opponent disconnected or when the message itself is OppoDisconnect. Own messages leave
		/// it unchanged.
		/// </summary>
		private bool _isOpponentDisconnect;

		/// <summary>
		/// URIs that are replayed only for bookkeeping. They still advance the sequence and the
		/// timestamps, but they are neither handed to the receiver nor allowed to become
		/// _hasSequenceUri.
		/// </summary>
		private readonly List<NetworkBattleDefine.NetworkBattleURI> RecoveryExceptUriList =
			new List<NetworkBattleDefine.NetworkBattleURI>()
			{
				NetworkBattleDefine.NetworkBattleURI.ChatStamp,
				NetworkBattleDefine.NetworkBattleURI.Touch,
				NetworkBattleDefine.NetworkBattleURI.TurnEndReady,
				NetworkBattleDefine.NetworkBattleURI.SelectSkill,
				NetworkBattleDefine.NetworkBattleURI.SlideObject,
				NetworkBattleDefine.NetworkBattleURI.SelectObject
			};

		//----------------------------------------------

		private Coroutine _timeOutCoroutine;
		/// <summary>
		/// Whether _firstTime holds a value. OpenRecovery computes _pastTime only when this is set.
		/// </summary>
		private bool isFirstTimeSet = false;
		/// <summary>
		/// Before the mulligan finishes, only the first time-bearing message sets this. After it
		/// finishes, each TurnStart or Ready overwrites it, so it ends as the latest turn start.
		/// </summary>
		private System.DateTime _firstTime;
		/// <summary>
		/// Timestamp of the last replayed message that carried a time.
		/// </summary>
		private System.DateTime _lastTime;
		/// <summary>
		/// Elapsed value from _firstTime to _lastTime plus device operating time; handed to
		/// SetTimeoutSetting negated.
		/// </summary>
		private float _pastTime;
		private System.DateTime _battleStartDate;
		/// <summary>
		/// Seconds to wait for an acknowledgement before completing anyway.
		/// </summary>
		private const int TIMEOUT_TIME = 10;

		/// <summary>
		/// Parsed recovery log file that holds the local operations replayed by
		/// RecoveryCreateRegisterAction.
		/// </summary>
		private LitJson.JsonData jsonObject;
		private System.Action OnFinishRecoveryLogSync;
		/// <summary>
		/// True when the player's last counted own message was TurnStart; passed to
		/// SetTimeDecrementFlag.
		/// </summary>
		private bool isTurnStartWithNoAction;
		/// <summary>
		/// Touch blocker registered while local operations replay; it is created at most once and
		/// ended in the replay callback.
		/// </summary>
		private CanNotTouchCardVfx _canNotTouchCardVfx;
		/// <summary>
		/// Abandoned card indices gathered from every log operation carrying the abandoned_cards
		/// key; the mulligan operation registers them all.
		/// </summary>
		private List<object> _mulliganList = new List<object>();

		// ---------------------------------
		// --- EVENTS -- INITIALIZE REGISTER
		// ---------------------------------


		public event System.Action OnCompleteRecovery;

		/// <summary>
		/// Reads recovery_network.json from the record directory. Only when the file exists does it
		/// start the replay. Otherwise the failed dialog opens and no replay coroutine is started.
		/// </summary>
		public RecoveryDataHandler(NetworkStandardBattleMgr networkbattleManager, System.Action onFinishRecoveringData, System.Action onFinishRecoveryLogSync)
		{
			OnFinishRecoveryLogSync = onFinishRecoveryLogSync;
			string recoveryLogFilepath = OperationRecorderBase.RecordDirectoryPath + "recovery_network.json";
			if (System.IO.File.Exists(recoveryLogFilepath))
			{
				jsonObject = RecoveryOperationInfo.ReadRecoveryFile(recoveryLogFilepath);
				this.Setup(networkbattleManager, onFinishRecoveringData);
			}
			else
			{
				RecoveryManagerBase.OpenRecoveryFailedDialog();
			}
		}

		/// <summary>
		/// The manager is stored before the coroutine starts, because the coroutine reads it.
		/// </summary>
		private void Setup(NetworkStandardBattleMgr networkbattleManager, System.Action onFinishRecoveringData)
		{
			this._networkBattleMgr = networkbattleManager;
			this._coroutineInBattle = BattleCoroutine.GetInstance().StartCoroutine(this.StockDataPlayer(onFinishRecoveringData));
		}

		/// <summary>
		/// Ends the message replay only; a running StockRecoveryPlayer or timeout coroutine is not
		/// stopped here.
		/// </summary>
		public virtual void Stop()
		{
			BattleCoroutine.GetInstance().StopCoroutine(_coroutineInBattle);
		}

        /// <summary>
        /// Dispatches on the play list's "uri" value. Only "Watch" is handled; any other value is
        /// ignored.
        /// </summary>
        public void OnBattleReceived()
        {
            var current = Data.BattleRecoveryInfo.play_list;

            switch (current[DATA_PARAM_URI].ToString())
            {
               case "Watch":
                   ParseBattleWatchData(current);
                   break;
            }
        }
        /// <summary>
        /// Walks the "playlist" records, parses each "seq" with int.Parse (so a non-numeric value
        /// throws), raises receivedMaxSequenceNum and stocks the record when CheckStockData accepts
        /// it. A missing key or a value that is not a list stocks nothing.
        /// </summary>
        private void ParseBattleWatchData(Dictionary<string, object> received)
        {
            if (received.TryGetValue("playlist", out object playList))
            {
                var recordList = playList as List<object>;
                if (recordList != null)
                {
                    for (int i = 0; i < recordList.Count; i++)
                    {
                        var parsedObj = recordList[i] as Dictionary<string, object>;
                        int seqNum = int.Parse(parsedObj[SEQ_KEY].ToString());
                    
                        if (receivedMaxSequenceNum < seqNum)
                        {
                            receivedMaxSequenceNum = int.Parse(parsedObj[SEQ_KEY].ToString());
                        }

                        if (stockReceiveMessageMgr.CheckStockData(parsedObj))
                        {
                            stockReceiveMessageMgr.StockData(parsedObj);
                        }
                    }
                }
                return;
            }
        }
        /// <summary>
        /// Highest stocked sequence number; the replay is caught up when SequenceAlreadyNumber
        /// equals it.
        /// </summary>
        public int GetWatchSequenceNum()
        {
            return stockReceiveMessageMgr.GetMaxSequenceNumber();
        }

        /// <summary>
        /// Last sequence number the replay has consumed.
        /// </summary>
        public int GetCurrentSequenceNumber()
        {
            return stockReceiveMessageMgr.SequenceAlreadyNumber;
        }

		// --- INITIALIZE REGISTER
		protected virtual IEnumerator StockDataPlayer(System.Action onFinishRecoveringData)
		{
			// The battle so far is stocked once the handler is made (OnBattleReceived): the replay begins on the next frame.
			yield return null;
			// The loop has no exit of its own. It ends through Stop, called from CompleteRecovery.
			// Each pass handles at most one message and then yields, so N messages need at least N
			// frames.
			while (true)
			{
				// While the real-time battle exists but is not ready to play received data, the
				// replay waits a frame and does nothing else.
				if (ToolboxGame.RealTimeNetworkBattle)
				{
                    if (ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk(null, false) == false)
                    {
                        yield return null;
                        continue;
                    }
                }

				// Caught up: finish with waitForAck true, so completion waits for an
				// acknowledgement or the timeout.
				if (stockReceiveMessageMgr.SequenceAlreadyNumber == GetWatchSequenceNum())
				{
					CallRecoveryFinish(onFinishRecoveringData, true);
				}

				//----------------------------------------------
				var frontData = stockReceiveMessageMgr.FindData(stockReceiveMessageMgr.SequenceAlreadyNumber+1);

				// When the next number is not stocked, frontData is null and the frame passes. A
				// gap therefore holds the replay at that number. For example, with 7 replayed,
				// only message 8 is looked for.
				if (frontData != null)
				{
					bool isPlayer = isOwner(frontData[DATA_PARAM_VID].ToString());
					string uriString = frontData[DATA_PARAM_URI].ToString();
					// Enum.Parse throws on a URI name that is not in NetworkBattleURI.
					var uri = (NetworkBattleDefine.NetworkBattleURI) System.Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), uriString);

					// The start date comes from the battleStartDate parameter as DateTime ticks
					// when present; otherwise it comes from the message time.
					if (uri == NetworkBattleDefine.NetworkBattleURI.BattleStart)
					{
						System.DateTime battleStartDate;
						if (frontData.ContainsKey(NetworkBattleDefine.NetworkParameter.battleStartDate.ToString()))
						{
							battleStartDate = new System.DateTime(long.Parse(frontData[NetworkBattleDefine.NetworkParameter.battleStartDate.ToString()].ToString()));
						}
						else
						{
							battleStartDate = GetCulculateWaitTime(double.Parse(frontData[DATA_PARAM_TIME].ToString()));
						}
						_battleStartDate = battleStartDate;
						ToolboxGame.RealTimeNetworkBattle.SetIsBattleStart(true);
					}

					if (uri == NetworkBattleDefine.NetworkBattleURI.JudgeResult)
					{
						// Stored before the switch below, so the switch tests this message's own
						// result.
						_hasSequenceResult = int.Parse(frontData[NetworkBattleDefine.NetworkParameter.result.ToString()].ToString());
					}

					// Timestamp and no-action tracking run for every message, including the
					// excluded URIs.
					RecordLogTime(frontData, uri);
					CheckNoAction(isPlayer, uri);

					// Only opponent messages refresh the disconnect flag, so the latest opponent
					// message decides it.
					if (isPlayer == false)
					{
						_isOpponentDisconnect = ToolboxGame.RealTimeNetworkBattle.IsOpponentDisconnected ||
						                        uri == NetworkBattleDefine.NetworkBattleURI.OppoDisconnect;
					}

					// AckMessage 以外受け取る共通処理
					if (RecoveryExceptUriList.Contains(uri) == false)
					{
						// OppoDisconnect, RecoveryStart, RecoveryEnd and zero-result JudgeResult
						// are still handed to the receiver, but they leave _hasSequenceUri and
						// _isPlayerSend as they were.
						switch (uri)
						{
							case NetworkBattleDefine.NetworkBattleURI.OppoDisconnect:
							case NetworkBattleDefine.NetworkBattleURI.RecoveryStart:
							case NetworkBattleDefine.NetworkBattleURI.RecoveryEnd:
								break;

							case NetworkBattleDefine.NetworkBattleURI.JudgeResult:
								// シーケンス上では JudgeResult が行われる可能性を
								// １通としているため、 result == 0 のものは除く
								if (_hasSequenceResult != 0)
								{
									_hasSequenceUri = uri;
									_isPlayerSend = isPlayer;
								}
								break;

							default:
								_hasSequenceUri = uri;
								_isPlayerSend = isPlayer;
								break;
						}

						// データに反応したエモーションを表示する回数を初期化する
						if (uri == NetworkBattleDefine.NetworkBattleURI.TurnStart)
						{
							// The player's own TurnStart resets the emotion play count. ChatStamp
							// messages below then add to it again.
							if (isPlayer)
							{
								_networkBattleMgr.BattlePlayer.PlayerEmotion.ResetPlayCount();
							}
						}

						// 送られてきたデータを NetworkBattleRecevier に渡す
						_networkBattleMgr
							.GetNetworkBattleReceiver()
							.ReceivedMessage(uri, true, frontData, isPlayer, null);

						// シーケンス上の処理を終えたら復元フェイズへ移行する
						if (_hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.TurnEndFinal
						    || _hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.BattleFinish
						    || _hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.Retire)
						{
							// A final turn end, battle finish or retire was reached, so completion
							// runs without waiting for an acknowledgement.
							CallRecoveryFinish(onFinishRecoveringData, false);
						}
					}

					// Own ChatStamps are counted even though they are excluded from the receiver.
					if (uri == NetworkBattleDefine.NetworkBattleURI.ChatStamp)
					{
						if (isPlayer)
						{
							_networkBattleMgr.BattlePlayer.PlayerEmotion.AddPlayCount();
						}
					}

					// Marks the message consumed and drops it. Excluded URIs pass through here
					// too, so they advance the sequence.
					stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(frontData);
					stockReceiveMessageMgr.RemoveSelectData(frontData);
				}

				yield return null;
			}
		}

		/// <summary>
		/// Only own messages other than disconnect and recovery markers count. The flag is true
		/// exactly when the latest counted one is TurnStart. For example, own TurnStart then
		/// RecoveryStart keeps it true, while own TurnStart then any other counted own URI clears
		/// it.
		/// </summary>
		private void CheckNoAction(bool isPlayer, NetworkBattleDefine.NetworkBattleURI uri)
		{
			if (isPlayer &&
			    uri != NetworkBattleDefine.NetworkBattleURI.OppoDisconnect &&
			    uri != NetworkBattleDefine.NetworkBattleURI.RecoveryStart &&
			    uri != NetworkBattleDefine.NetworkBattleURI.RecoveryEnd)
			{
				if (uri == NetworkBattleDefine.NetworkBattleURI.TurnStart)
				{
					isTurnStartWithNoAction = true;
				}
				else
				{
					isTurnStartWithNoAction = false;
				}
			}
		}

		/// <summary>
		/// Converts a micro Unix time to a DateTime; the cast to long drops any fractional part.
		/// </summary>
		protected System.DateTime GetCulculateWaitTime(double time)
		{
			return TimeUtil.MicroTimeToFromUnixTime((long)time);
		}

		/// <summary>
		/// Convert.ToInt32 throws on a non-numeric id. A numeric id is owned when it equals this
		/// client's viewer id.
		/// </summary>
		public bool isOwner(string idStr)
		{
			if (System.Convert.ToInt32(idStr) == GameMgr.GetIns().GetNetworkUserInfoData().GetSelfViewerId())
				return true;
			return false;
		}

		/// <summary>
		/// Only messages carrying a time are recorded. Every such message moves _lastTime, while
		/// _firstTime follows the mulligan rule noted on its field.
		/// </summary>
		private void RecordLogTime(Dictionary<string, object> frontData, NetworkBattleDefine.NetworkBattleURI uri)
		{
			if (frontData.ContainsKey(DATA_PARAM_TIME))
			{
				if (_networkBattleMgr._recoveryController.IsMariganFinished == false)
				{
					if (isFirstTimeSet == false)
					{
						isFirstTimeSet = true;
						_firstTime = GetCulculateWaitTime(double.Parse(frontData[DATA_PARAM_TIME].ToString()));
					}
				}
				// マリガンフェイズ終了後、最初のターン開始データを保存する。
				else if (uri == NetworkBattleDefine.NetworkBattleURI.TurnStart || uri == NetworkBattleDefine.NetworkBattleURI.Ready)
				{
					isFirstTimeSet = true;
					_firstTime = GetCulculateWaitTime(double.Parse(frontData[DATA_PARAM_TIME].ToString()));
				}
				_lastTime = GetCulculateWaitTime(double.Parse(frontData[DATA_PARAM_TIME].ToString()));
			}
		}
		
		/// <summary>
		/// The caller's callback runs first. CompleteRecovery runs only when
		/// SetupFieldAndHandAfterRecovery invokes its completion action.
		/// </summary>
		private void CallRecoveryFinish(System.Action onFinishRecoveringData, bool waitForAck)
		{
			onFinishRecoveringData.Call();

			_networkBattleMgr.SetupFieldAndHandAfterRecovery(() =>
			{
				this.CompleteRecovery(waitForAck);
			});
		}

		/// <summary>
		/// Stops the replay, then chooses follow-up sends and effects from the finish status and
		/// the last sequence URI. It queues a final effect that restores touch and UI, sends
		/// RecoveryEnd or defers it to an acknowledgement, and then either waits for an
		/// acknowledgement or completes at once.
		/// </summary>
		private void CompleteRecovery(bool waitForAck)
		{
			this.Stop();
			_networkBattleMgr.RecoveryEnd();
			StopTimeOut();

			var result = _networkBattleMgr.JudgeCurrentFinishStatus();

			// ----------------------------------------
			// 決着処理
			// ----------------------------------------
			var afterRecoveryResultVfx = SequentialVfxPlayer.Create();
			// When the battle has ended, the turn end button is hidden first in the result
			// effects.
			if (_networkBattleMgr.IsBattleEnd)
			{
				afterRecoveryResultVfx.Register(InstantVfx.Create(() => _networkBattleMgr.BattlePlayer.PlayerBattleView.HideTurnEndButton()));
			}
			// Set when the TurnEnd case sends Judge. RecoveryEnd is then left to
			// AckTurnStartToRecoveryEnd instead of being sent directly below.
			var mustEmitTurnEndFlag = false;
			// Cleared only in the Judge case during the player's extra turn. It skips the
			// elapsed-time branch below and the turn timer setup in OpenRecovery.
			var isCheckTimeOutTurnEnd = true;
			switch (result)
			{
				case NetworkBattleReceiver.RESULT_CODE.DeckoutWin:
					CheckDeckoutResult(afterRecoveryResultVfx, true);
					break;

				case NetworkBattleReceiver.RESULT_CODE.DeckoutLose:
					CheckDeckoutResult(afterRecoveryResultVfx, false);
					break;

				default:
					// For the enum's default result, the follow-up depends on a pending special
					// win or on the last sequence URI. For any other result, the dead-class
					// effects run if the battle has ended.
					if (result == default(NetworkBattleReceiver.RESULT_CODE))
					{
						if (_networkBattleMgr._specialWinVfx != null)
						{
							RegisterSpecialWin(afterRecoveryResultVfx);
						}
						else
						{
							switch (_hasSequenceUri)
							{
								// 受け取ったデータが TurnEndActions 以降かどうか判定
								case NetworkBattleDefine.NetworkBattleURI.TurnEndActions:
									// When the player sent it, the turn state resets and the turn
									// end is sent again. Otherwise the turn-end action is marked
									// received and the last received play is echoed.
									if (_isPlayerSend)
									{
										GameMgr.GetIns().GetNetworkUserInfoData().TurnState = 0;
										_networkBattleMgr.SendTurnEnd();
									}
									else
									{
										_networkBattleMgr.networkBattleData.isReceiveTurnEndAction = true;
										_networkBattleMgr.SendEcho(_networkBattleMgr.networkBattleData.GetReceiveData().playCardIndex, _networkBattleMgr.networkBattleData.GetReceiveData().actionType);
									}
									break;

								// Judge is sent when the opponent sent TurnEnd, or when the player
								// sent it during an extra turn while the opponent is still
								// connected.
								case NetworkBattleDefine.NetworkBattleURI.TurnEnd:
									GameMgr.GetIns().GetNetworkUserInfoData().TurnState = 0;
									bool isSend = false;
									if (_isPlayerSend == false)
									{
										isSend = true;
									}
									else if (_networkBattleMgr.BattlePlayer.IsExtraTurn &&
									         _isOpponentDisconnect == false)
									{
										isSend = true;
									}

									if (isSend)
									{
										_networkBattleMgr.SendJudge();
										mustEmitTurnEndFlag = true;
										// Until TurnStart or Judge is acknowledged, RecoveryEnd is
										// withheld; see AckTurnStartToRecoveryEnd.
										ToolboxGame.RealTimeNetworkBattle.OnAck += this.AckTurnStartToRecoveryEnd;
									}
									break;

								case NetworkBattleDefine.NetworkBattleURI.Ready:
									// バトルエフェクト
									afterRecoveryResultVfx.Register(_networkBattleMgr.StartBattle());
									break;

								// A deck shortage is checked for the player before the enemy, and
								// only one is sent. Otherwise the opponent's turn start during the
								// player's extra turn is echoed. Turn state is 0 on the player's
								// own turn and 1 otherwise.
								case NetworkBattleDefine.NetworkBattleURI.TurnStart:

									if (_networkBattleMgr.BattlePlayer.IsShortageDeck)
									{
										afterRecoveryResultVfx.Register(SendDeckShortage(_networkBattleMgr.BattlePlayer));
									}
									else if (_networkBattleMgr.BattleEnemy.IsShortageDeck)
									{
										afterRecoveryResultVfx.Register(SendDeckShortage(_networkBattleMgr.BattleEnemy));
									}
									else if (_isPlayerSend == false && _networkBattleMgr.BattlePlayer.IsExtraTurn)
									{
										_networkBattleMgr.SendEcho(_networkBattleMgr.networkBattleData.GetReceiveData().playCardIndex, _networkBattleMgr.networkBattleData.GetReceiveData().actionType);
									}

									GameMgr.GetIns().GetNetworkUserInfoData().TurnState = _networkBattleMgr.BattlePlayer.IsSelfTurn ? 0 : 1;
									break;

								case NetworkBattleDefine.NetworkBattleURI.Judge:

									// In an extra turn, the opponent's turn start goes straight
									// onto the shared effect queue instead of waiting behind the
									// result effects.
									if (_networkBattleMgr.BattlePlayer.IsExtraTurn)
									{
										_networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.ControlTurnStartOpponent());
										GameMgr.GetIns().GetNetworkUserInfoData().TurnState = 0;
										isCheckTimeOutTurnEnd = false;
									}
									else if (_networkBattleMgr.BattlePlayer.IsSelfTurn)
									{
										afterRecoveryResultVfx.Register(_networkBattleMgr.ControlTurnStartOpponent());
										GameMgr.GetIns().GetNetworkUserInfoData().TurnState = 1;
									}
									else
									{
										afterRecoveryResultVfx.Register(_networkBattleMgr.ControlTurnStartPlayer());
										GameMgr.GetIns().GetNetworkUserInfoData().TurnState = 0;
									}
									break;

								// Any other URI sets turn state only after the mulligan; before
								// that, turn state is left untouched.
								default:

									// マリガンフェイズが終了していればターンを判定する
									if (_networkBattleMgr._recoveryController.IsMariganFinished)
									{
										GameMgr.GetIns().GetNetworkUserInfoData().TurnState = _networkBattleMgr.BattlePlayer.IsSelfTurn ? 0 : 1;
									}
									break;
							}
						}
					}
					else if (_networkBattleMgr.IsBattleEnd)
					{
						// Dead classes on either side are destroyed in parallel, and both are
						// destroyed when both are dead.
						var player = _networkBattleMgr.BattlePlayer;
						var enemy = _networkBattleMgr.BattleEnemy;
						
						var parallel = ParallelVfxPlayer.Create();
						if (player.Class.IsDead)
						{
							parallel.Register(player.Class.DestroyInPlay(new SkillProcessor(), true));
						}
						if (enemy.Class.IsDead)
						{
							parallel.Register(enemy.Class.DestroyInPlay(new SkillProcessor(), true));
						}
						
						afterRecoveryResultVfx.Register(parallel);
					}
					break;
			}
			// ----------------------------------------

			_networkBattleMgr.VfxMgr.RegisterSequentialVfx(
				SequentialVfxPlayer.Create(
					InstantVfx.Create(() =>
					{
						// This instant effect is first in its sequence, so it runs before the
						// result effects registered above.
						_networkBattleMgr.BattlePlayer.PlayerBattleView.ResetTouchable();
						ToolboxGame.RealTimeNetworkBattle.EndRecovery();
						_networkBattleMgr._recoveryController = null;

						// On the player's own turn, or before the mulligan has ended, local log
						// operations are replayed first. OpenRecovery then runs from their
						// callback.
						if (_networkBattleMgr.BattlePlayer.IsSelfTurn || !Data.BattleRecoveryInfo.IsMulliganEnd)
						{
							RecoveryCreateRegisterAction(() =>
							{
								if (!_networkBattleMgr.IsBattleEnd)
								{
									var playerView = _networkBattleMgr.BattlePlayer.PlayerBattleView;
									playerView.TurnEndButtonUI._isButtonForcedOff = false;
									_networkBattleMgr.BattlePlayer.TurnStartEffectEnd();
									playerView.ShowTurnEndButton(true);
								}

								// If the deal was never received, it is requested again once the
								// local operations have replayed.
								if (!Data.BattleRecoveryInfo.IsReceivedDeal)
								{
									_networkBattleMgr.NetworkSender.SendDeal();
								}

								if (_canNotTouchCardVfx != null)
								{
									_canNotTouchCardVfx.End();
									_canNotTouchCardVfx = null;
								}
								OpenRecovery(isCheckTimeOutTurnEnd);
							});
						}
						else
						{
							OpenRecovery(isCheckTimeOutTurnEnd);
						}

						// After the mulligan, the battery and both status panels are shown
						// permanently.
						if (Data.BattleRecoveryInfo.IsMulliganEnd)
						{
							_networkBattleMgr.BattleUIContainer.Battery.SetActive(true);
							_networkBattleMgr.BattlePlayer.StatusPanelControl.ShowStatusPanelAlways();
							_networkBattleMgr.BattleEnemy.StatusPanelControl.ShowStatusPanelAlways();
						}
						ToolboxGame.UIManager.CloseInSceneLoadingBattle();
					}),
					afterRecoveryResultVfx
				));

			// Receiving is switched back on for messages that arrive after recovery.
			ToolboxGame.RealTimeNetworkBattle._isNotPlayReceivingData = false;

			// After a final turn end with a decided result, Judge is sent. A special win on the
			// player's own turn sends a turn end instead.
			if (_hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.TurnEndFinal && result != default(NetworkBattleReceiver.RESULT_CODE))
			{
				_networkBattleMgr.SendJudge();
			}
			else if (_hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.SpecialWin && _networkBattleMgr.BattlePlayer.IsSelfTurn)
			{
				_networkBattleMgr.NetworkSender.SendTurnEnd(false, true);
			}

			// 決着以降まで受信ができていなかった場合
			if (_hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.JudgeResult && _hasSequenceResult != 0
				|| _hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.BattleFinish)
			{
				// When the opponent sent the finishing message, the effect queue later subscribes
				// AckBattleFinish, starts the battle-finish timeout and runs the final turn end.
				// RecoveryEnd is always sent, and the return skips the waitForAck handling.
				if (_isPlayerSend == false)
				{
					_networkBattleMgr.VfxMgr.RegisterSequentialVfx(
						SequentialVfxPlayer.Create(
							InstantVfx.Create(() =>
							{
								ToolboxGame.RealTimeNetworkBattle.OnAck += AckBattleFinish;
								StartTimeOut(TIMEOUT_TIME, true);
								_networkBattleMgr.BattleFinishToTurnEndFinal(false);
							})));
				}
				_networkBattleMgr.NetworkSender.SendRecoveryEnd();
				return;
			}

			else if (isCheckTimeOutTurnEnd &&
			    _networkBattleMgr.BattlePlayer.IsSelfTurn &&
			    TimeUtil.GetElapsedTime(_firstTime, _lastTime.AddSeconds(TimeNativePlugin.GetDeviceOperatingTime())) >= 80)
			{
				// Reached when the timer check is on, it is the player's turn, and the elapsed
				// value from _firstTime to _lastTime plus device operating time is 80 or more.
				// RecoveryEnd then waits for a TurnEnd acknowledgement, or for a decided result
				// the TurnEndFinal acknowledgement triggers JudgeResult instead.
				if (result != default(NetworkBattleReceiver.RESULT_CODE))
				{
					_networkBattleMgr.BattleFinishToTurnEndFinal(_networkBattleMgr.BattlePlayer.IsSelfTurn);
					ToolboxGame.RealTimeNetworkBattle.OnAck += AckTurnEndFinalToRecoveryEnd;
				}
				else
				{
					ToolboxGame.RealTimeNetworkBattle.OnAck += AckTurnEndToRecoveryEnd;
				}
			}
			else
			{
				// The TurnEnd case that sent Judge already defers RecoveryEnd to its
				// acknowledgement handler, so it is not sent here.
				if (mustEmitTurnEndFlag == false)
				{
					_networkBattleMgr.NetworkSender.SendRecoveryEnd();
				}
			}

			// When caught up, completion waits for any acknowledgement or the 10-second timeout.
			// After a finishing URI, it completes immediately.
			if (waitForAck)
			{
				ToolboxGame.RealTimeNetworkBattle.OnAck += AckToComplete;
				StartTimeOut(TIMEOUT_TIME);
			}
			else
			{
				AckToComplete(null);
			}
		}

		/// <summary>
		/// Ignores acknowledgements for other URIs and unsubscribes itself on a match, so
		/// RecoveryEnd is sent once.
		/// </summary>
		private void AckTurnEndToRecoveryEnd(Dictionary<string, object> objs)
		{
			if (NetworkBattleGenericTool.FindDictionaryURI(objs) == NetworkBattleDefine.NetworkBattleURI.TurnEnd.ToString())
			{
				ToolboxGame.RealTimeNetworkBattle.OnAck -= AckTurnEndToRecoveryEnd;
				_networkBattleMgr.NetworkSender.SendRecoveryEnd();
			}
		}

		/// <summary>
		/// On the TurnEndFinal acknowledgement, JudgeResult is sent with the recovery status in
		/// place of RecoveryEnd.
		/// </summary>
		private void AckTurnEndFinalToRecoveryEnd(Dictionary<string, object> objs)
		{
			if (NetworkBattleGenericTool.FindDictionaryURI(objs) == NetworkBattleDefine.NetworkBattleURI.TurnEndFinal.ToString())
			{
				ToolboxGame.RealTimeNetworkBattle.OnAck -= AckTurnEndFinalToRecoveryEnd;
				_networkBattleMgr.NetworkSender.SendJudgeResult(NetworkBattleSender.JUDGE_RESULT_STATUS.RecoveryBattleFinishToJudge);
			}
		}

		/// <summary>
		/// During the enemy's extra turn with the opponent still connected, a Judge acknowledgement
		/// is enough. Otherwise it waits for a TurnStart acknowledgement.
		/// </summary>
		private void AckTurnStartToRecoveryEnd(Dictionary<string, object> objs)
		{
			if (_networkBattleMgr.BattleEnemy.IsExtraTurn && _isOpponentDisconnect == false)
			{
				if (NetworkBattleGenericTool.FindDictionaryURI(objs) == NetworkBattleDefine.NetworkBattleURI.Judge.ToString())
				{
					ToolboxGame.RealTimeNetworkBattle.OnAck -= AckTurnStartToRecoveryEnd;
					_networkBattleMgr.NetworkSender.SendRecoveryEnd();
					return;
				}
			}

			if (NetworkBattleGenericTool.FindDictionaryURI(objs) == NetworkBattleDefine.NetworkBattleURI.TurnStart.ToString())
			{
				ToolboxGame.RealTimeNetworkBattle.OnAck -= AckTurnStartToRecoveryEnd;
				_networkBattleMgr.NetworkSender.SendRecoveryEnd();
			}
		}
		
		/// <summary>
		/// Accepts any acknowledgement without checking its URI. The timeout and the no-wait path
		/// call it with null.
		/// </summary>
		private void AckToComplete(Dictionary<string, object> objs)
		{
			StopTimeOut();
			ToolboxGame.RealTimeNetworkBattle.OnAck -= AckToComplete;
			OnCompleteRecovery.Call();
		}

		/// <summary>
		/// A pending special win takes priority. Otherwise, and only while no result is on screen,
		/// the side that GetBattlePlayer returns for isDeckoutWin gets the shortage when it is
		/// short and its class allows a shortage win; else the other side gets it.
		/// </summary>
		private void CheckDeckoutResult(SequentialVfxPlayer afterRecoveryResultVfx, bool isDeckoutWin)
		{
			if (_networkBattleMgr._specialWinVfx != null)
			{
				RegisterSpecialWin(afterRecoveryResultVfx);
			}
			else if (_networkBattleMgr != null && _networkBattleMgr.BattleResultControl != null && !_networkBattleMgr.BattleResultControl.IsResultOn)
			{
				// 山札切れでデッキカウント0枚かつ非表示になれば勝利
				// 山札切れの本勝敗は両者のデッキの 0枚、かつある一定のターン経過後
				// SkillApplyInformation のフラグにより加味できるかを検査
				if (_networkBattleMgr.GetBattlePlayer(isDeckoutWin).IsShortageDeck && _networkBattleMgr.GetBattlePlayer(isDeckoutWin).Class.SkillApplyInformation.IsShortageDeckWin)
				{
					afterRecoveryResultVfx.Register(SendDeckShortage(_networkBattleMgr.GetBattlePlayer(isDeckoutWin)));
				}
				else
				{
					afterRecoveryResultVfx.Register(SendDeckShortage(_networkBattleMgr.GetBattlePlayer(!isDeckoutWin)));
				}
			}
		}
		
		/// <summary>
		/// The special win effect plays first. When the opponent sent the last sequence message,
		/// the last received data is then echoed.
		/// </summary>
		private void RegisterSpecialWin(SequentialVfxPlayer afterRecoveryResultVfx)
		{
			afterRecoveryResultVfx.Register(
				SequentialVfxPlayer.Create(_networkBattleMgr._specialWinVfx,
					InstantVfx.Create(() =>
					{
						if (_isPlayerSend == false)
						{
							_networkBattleMgr.SendEchoRecovery(_networkBattleMgr._lastReceivedData);
						}
					})));
		}

		/// <summary>
		/// Same completion as AckToComplete, but it is paired with the battle-finish subscription
		/// and timeout.
		/// </summary>
		private void AckBattleFinish(Dictionary<string, object> objs)
		{
			StopTimeOut();
			ToolboxGame.RealTimeNetworkBattle.OnAck -= AckBattleFinish;
			OnCompleteRecovery.Call();
		}

		/// <summary>
		/// The log-sync callback runs first. The elapsed value is then applied as a negative offset
		/// to the turn timeout, and only when the flag allows it. The start timer always starts
		/// from the recorded battle start date.
		/// </summary>
		private void OpenRecovery(bool isSetTurnTimeoutTimer)
		{
			// 決着確定時(turnEndでキャンセルされていない時)は時間をずらさない
			OnFinishRecoveryLogSync.Call();

			if (isFirstTimeSet)
			{
				_pastTime = TimeUtil.GetElapsedTime(_firstTime, _lastTime.AddSeconds(TimeNativePlugin.GetDeviceOperatingTime()));
			}

			if (isSetTurnTimeoutTimer)
			{
				_networkBattleMgr.SetTimeoutSetting(-_pastTime);
				_networkBattleMgr.SetTimeDecrementFlag(isTurnStartWithNoAction);
			}

			ToolboxGame.RealTimeNetworkBattle.StartPreparedStartTimer(_battleStartDate);
		}
		
		/// <summary>
		/// Builds the local operation list from the recovery log, locks the turn end button and
		/// touches, then starts StockRecoveryPlayer with the callback.
		/// </summary>
		private void RecoveryCreateRegisterAction(Action callback)
		{
			// With no log data, only the log-sync callback runs; the operation replay and the
			// given callback are skipped.
			if (jsonObject == null)
			{
				OnFinishRecoveryLogSync.Call();
				return;
			}

			// A log without the "operations" key opens the failed dialog and starts nothing.
			if (jsonObject.Keys.Contains(RECOVERY_KEY) == false)
			{
				RecoveryManagerBase.OpenRecoveryFailedDialog();
				return;
			}

			var operations = jsonObject[RECOVERY_KEY];

			var dictList = new List<Dictionary<string, object>>();
			// Each operation is copied key by key into a plain dictionary. Abandoned card lists
			// from every operation are appended to _mulliganList in order.
			for (int i = 0; i < operations.Count; i++)
			{
				var eachUnitOp = new Dictionary<string, object>();

				//===============================

				foreach (var key in operations[i].Keys)
				{
					if (key == MULLIGAN_ABANDON)
					{
						var list = operations[i][MULLIGAN_ABANDON];
						for (int j = 0; j < list.Count; j++)
						{
							_mulliganList.Add(list[j]);
						}
					}

					eachUnitOp.Add(key, operations[i][key]);
				}

				dictList.Add(eachUnitOp);
			}

			// The button is forced off and disabled while operations replay; the callback in
			// CompleteRecovery clears the force.
			_networkBattleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI._isButtonForcedOff = true;
			_networkBattleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.DisableButton();

			if (_canNotTouchCardVfx == null)
			{
				_canNotTouchCardVfx = new CanNotTouchCardVfx();
				_networkBattleMgr.VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
			}

			// Runs on the UI manager rather than on BattleCoroutine, so Stop does not end it.
			UIManager.GetInstance().StartCoroutine(this.StockRecoveryPlayer(dictList, callback));
		}
		
		/// <summary>
		/// Applies one operation per frame, waiting while received data may not be played.
		/// playIndex is a field, so a later run continues from where the previous one stopped. Any
		/// exception abandons the remaining operations, but the callback still runs.
		/// </summary>
		protected virtual IEnumerator StockRecoveryPlayer(List<Dictionary<string, object>> recoveryDictList, Action callback)
		{
			while (playIndex < recoveryDictList.Count)
			{
				if (ToolboxGame.RealTimeNetworkBattle)
				{
					if (ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk(null, false) == false)
					{
						yield return null;
						continue;
					}
				}

				try
				{
					var dict = recoveryDictList[playIndex];

					var skillTargetList = new List<BattleCardBase>();

					object jsonDataObject = null;
					bool isTargetSelectSkill = false;

					BattleCardBase actionCard = null;
					bool isSelection = false;
					// Only operations newer than pub_seq are applied; older ones are skipped but
					// still advance playIndex. For example, with pub_seq 12, seq 12 is skipped and
					// seq 13 is applied.
					if (Convert.ToInt32(dict[SEQ_KEY].ToString()) > Data.BattleRecoveryInfo.pub_seq)
					{
						string operation = dict[OPERATION_KEY].ToString();

						switch (operation)
						{
							case PLAY_KEY:
								// The card is set first and then played with its skill targets,
								// both in one sequential effect.
								BattleCardBase playCard = GetCardBaseByPrefix(dict[INDEX_KEY].ToString());

								if (dict.ContainsKey(SKILL_TARGET_KEY))
								{
									jsonDataObject = dict[SKILL_TARGET_KEY];
								}
								isTargetSelectSkill = jsonDataObject != null;

								var setCard = _networkBattleMgr.OperateMgr.InitSetCard(playCard, true, isTargetSelectSkill);
								skillTargetList = CreateSkillTargetListFromJsonData(isTargetSelectSkill, jsonDataObject);

								_networkBattleMgr.VfxMgr.RegisterSequentialVfx(
									SequentialVfxPlayer.Create(
										setCard,
										_networkBattleMgr.OperateMgr.PlayCard(playCard, true, skillTargetList, true)
								));

								break;

							case ATTACK_KEY:

								// The attack pair is registered with the attack select control
								// before the attack effect is queued.
								BattleCardBase attackCard = GetCardBaseByPrefix(dict[INDEX_KEY].ToString());
								BattleCardBase targetCard = GetCardBaseByPrefix(dict[TARGET_KEY].ToString());

								RegisterPairToAttackSelectControl(attackCard, targetCard);
								_networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.OperateMgr.Attack(attackCard, targetCard, true));

								break;

							case EVOLVE_KEY:
								BattleCardBase evolveCard = GetCardBaseByPrefix(dict[INDEX_KEY].ToString());

								if (dict.ContainsKey(SKILL_TARGET_KEY))
								{
									jsonDataObject = dict[SKILL_TARGET_KEY];
								}
								isTargetSelectSkill = jsonDataObject != null;

								skillTargetList = CreateSkillTargetListFromJsonData(isTargetSelectSkill, jsonDataObject);

								_networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.OperateMgr.EvolutionCard(evolveCard, true, skillTargetList));
								break;


							case MULLIGAN_KEY:

								// マリガンフェイズが済んでいない、というのは、マリガンで相手と選択が一致してしまった時インスタント召喚が起こるが、その召喚が済んでいないことを指している
								if (_networkBattleMgr.networkBattleData.isPlayerMulliganEnd == false)
								{
									// Every collected abandoned card is registered before the
									// mulligan is submitted.
									for (int i = 0; i < _mulliganList.Count; i++)
									{
										BattleCardBase mulliganCard = GetCardBaseByPrefix(_mulliganList[i].ToString());
										_networkBattleMgr.MulliganMgr.PlayerMlgCtrl.RegisterAbandonCard(mulliganCard);
									}
									_networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.MulliganMgr.Submit(_networkBattleMgr));
								}
								break;


							// The select and choice operations map onto SendSelectSkill. A "bool"
							// value of 1 means true; any other number means false.
							case START_SELECT_KEY:
								actionCard = GetCardBaseByPrefix(dict[INDEX_KEY].ToString());
								isSelection = int.Parse(dict[BOOL_KEY].ToString()) == 1;

								EmitHandUtility.SendSelectSkill(
									NetworkBattleSender.SELECT_SKILL_OPERATION.StartSelect, 
									_networkBattleMgr, 
									actionCard, 
									isSelection
								);
					
								break;

							case SELECT_KEY:

								actionCard = GetCardBaseByPrefix(dict[INDEX_KEY].ToString());
								isSelection = int.Parse(dict[BOOL_KEY].ToString()) == 1;

								EmitHandUtility.SendSelectSkill(
									NetworkBattleSender.SELECT_SKILL_OPERATION.SelectCard, 
									_networkBattleMgr, 
									actionCard, 
									isSelection
								);
								break;
				
							case COMP_SELECT_KEY:

								actionCard = GetCardBaseByPrefix(dict[INDEX_KEY].ToString());
								isSelection = int.Parse(dict[BOOL_KEY].ToString()) == 1;

								EmitHandUtility.SendSelectSkill(
									NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect, 
									_networkBattleMgr, 
									actionCard, 
									isSelection
								);
								break;
				
							case CANCEL_SELECT_KEY:

								// Cancel operations carry no card, so null is passed.
								isSelection = int.Parse(dict[BOOL_KEY].ToString()) == 1;

								EmitHandUtility.SendSelectSkill(
									NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect,
									_networkBattleMgr, 
									null, 
									isSelection
								);
								break;
							
							case START_CHOICE_KEY:

								actionCard = GetCardBaseByPrefix(dict[INDEX_KEY].ToString());
								isSelection = int.Parse(dict[BOOL_KEY].ToString()) == 1;

								EmitHandUtility.SendSelectSkill(
									NetworkBattleSender.SELECT_SKILL_OPERATION.StartChoiceSelect,
									_networkBattleMgr, 
									actionCard, 
									isSelection
								);
								break;
				
							case COMP_CHOICE_KEY:

								// Completing a choice also passes the skill targets resolved from
								// the log.
								actionCard = GetCardBaseByPrefix(dict[INDEX_KEY].ToString());
								isSelection = int.Parse(dict[BOOL_KEY].ToString()) == 1;

								if (dict.ContainsKey(SKILL_TARGET_KEY))
								{
									jsonDataObject = dict[SKILL_TARGET_KEY];
								}
								isTargetSelectSkill = jsonDataObject != null;
								skillTargetList = CreateSkillTargetListFromJsonData(isTargetSelectSkill, jsonDataObject);

								EmitHandUtility.SendSelectSkill(
									NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteChoiceSelect,
									_networkBattleMgr, 
									actionCard, 
									isSelection,
									skillTargetList
								);
								break;

							case CANCEL_CHOICE_KEY:
								isSelection = int.Parse(dict[BOOL_KEY].ToString()) == 1;

								EmitHandUtility.SendSelectSkill(
									NetworkBattleSender.SELECT_SKILL_OPERATION.CancelChoiceSelect,
									_networkBattleMgr, 
									null, 
									isSelection
								);
								break;
				
							case TURN_END_KEY:

								// A logged turn end queues only an empty effect; no turn end is
								// sent from here.
								_networkBattleMgr.VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() =>
								{
								}));

								break;

							default:
								// An unknown operation is logged and skipped; playIndex still
								// advances.
								Debug.LogError("Auto test \"" + operation + "\" is not supported.");
								break;
						}
					}
					// Reached only when the operation raised nothing, so a failing operation is
					// never retried.
					playIndex++;
				}
				catch
				{
					// For example, a missing key, a non-numeric index or a card index that
					// resolves to null all end up here.
					Debug.LogError($"Recovery: Failed to recover actions during disconnection. Force quit recovery.");
					callback.Call();
					yield break;
				}

				yield return null;
			}
			// Runs after the last operation, including when every operation was skipped.
			callback.Call();
		}

		/// <summary>
		/// Returns null when there is no target data, and an empty list when the data is not
		/// enumerable. An index that resolves to no card is read as a number after its prefix is
		/// removed. For example, "p12" gives 12 on the player side, and when CardExists accepts 12
		/// a card is created with CreateTransformCardRegisterVfx. Otherwise that entry is dropped.
		/// </summary>
		private List<BattleCardBase> CreateSkillTargetListFromJsonData(bool isTargetSelectSkill, object jsonDataObject)
		{
			if (isTargetSelectSkill == false)
			{
				return null;
			}

			var result = new List<BattleCardBase>();
			var jsonDataList = jsonDataObject as System.Collections.IEnumerable;
			if (jsonDataList != null)
			{
				foreach (var jsonData in jsonDataList)
				{
					string targetIndex = jsonData.ToString();
					BattleCardBase target = GetCardBaseByPrefix(targetIndex);
					if (target == null)
					{
						bool isPlayer = targetIndex.Contains("p");
						int cSeat = Convert.ToInt32(targetIndex.Replace(isPlayer ? "p" : "e", string.Empty));
						if (CardMaster.GetInstanceForBattle().CardExists(cSeat) == false)
						{
							continue;
						}
						target = _networkBattleMgr.CreateTransformCardRegisterVfx(null, cSeat, isPlayer);
					}

					if (target != null)
					{
						result.Add(target);
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Resolves a single skill_target index and queues a card selection for the action card; an
		/// unresolved target queues nothing.
		/// </summary>
		private void RegisterTarget(Dictionary<string, object> jsonData, BattleCardBase actionCard)
		{
			if (jsonData.ContainsKey(SKILL_TARGET_KEY))
			{
				string idxString = jsonData[SKILL_TARGET_KEY].ToString();
				BattleCardBase target = GetCardBaseByPrefix(idxString);
				if (target != null)
					_networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.OperateMgr.BattleCardSelect(actionCard, target, true, true));
			}
		}
		
		/// <summary>
		/// The "p" test comes first and uses Contains, not a prefix check, and Replace removes
		/// every occurrence. For example, "e3" gives the enemy card at index 3. A string holding
		/// neither letter gives null, and a non-numeric remainder throws.
		/// </summary>
		private BattleCardBase GetCardBaseByPrefix(string idxString)
		{
			BattleCardBase result = null;

			if (idxString.Contains("p"))
			{
				int cardIndex = Convert.ToInt32(idxString.Replace("p", string.Empty));
				result = NetworkBattleGenericTool.GetIndexToCardBase(_networkBattleMgr, _networkBattleMgr.BattlePlayer, cardIndex);
			}
			else if (idxString.Contains("e"))
			{
				int cardIndex = Convert.ToInt32(idxString.Replace("e", string.Empty));
				result = NetworkBattleGenericTool.GetIndexToCardBase(_networkBattleMgr, _networkBattleMgr.BattleEnemy, cardIndex);
			}

			return result;
		}
		/// <summary>
		/// Always uses the player's attack select control, whichever side attacks. The target is
		/// marked ready when the control cannot translate its view.
		/// </summary>
		private void RegisterPairToAttackSelectControl(BattleCardBase attackCard, BattleCardBase targetCard)
		{
			AttackSelectControl.AttackPair pair = new AttackSelectControl.AttackPair(attackCard.BattleCardView, targetCard.BattleCardView);
			AttackSelectControl control = _networkBattleMgr.BattlePlayer.BattleView.AttackSelectControl;
			pair._attackTarget._isReady = !control.IsCardTranslatable(targetCard.BattleCardView);
			control.RegisterAttackPair(pair);
		}

		/// <summary>
		/// The shortage effect is created before the final turn end is started for the current
		/// turn's side.
		/// </summary>
		private VfxBase SendDeckShortage(BattlePlayerBase player)
		{
			var result = player.SendShortageDeck();
			_networkBattleMgr.BattleFinishToTurnEndFinal(_networkBattleMgr.BattlePlayer.IsSelfTurn);
			return result;
		}
		
		
		
		// -----------
		// --- TIMEOUT
		
		private void StartTimeOut(int timer, bool isBattleFinish = false)
		{
			// Any running timeout is stopped first, so at most one is tracked.
			StopTimeOut();
			this._timeOutCoroutine = UIManager.GetInstance().StartCoroutine(StartTimeOutCorutine(timer, isBattleFinish));
		}
		
		private IEnumerator StartTimeOutCorutine(int timer, bool isBattleFinish = false)
		{
			// Polls each frame until the elapsed seconds since the start reach timer; with
			// TIMEOUT_TIME that is 10 seconds.
			DateTime nowTimer = TimeUtil.GetAbsoluteTime();
			long oldTimer = nowTimer.Ticks;
			while (timer - NetworkUtility.GetTimeSpanSecond(oldTimer) > 0)
				yield return null;
			// The handle is cleared first, so the StopTimeOut inside the completion handler finds
			// nothing to stop.
			StopTimeOut();
			// The battle-finish timeout completes through AckBattleFinish, which also unsubscribes
			// that handler.
			if(isBattleFinish)
				AckBattleFinish(null);
			else
				AckToComplete(null);
		}
		
		/// <summary>
		/// Does nothing when no timeout is running, so it may be called repeatedly.
		/// </summary>
		private void StopTimeOut()
		{
			if (_timeOutCoroutine != null)
			{
				UIManager.GetInstance().StopCoroutine(this._timeOutCoroutine);
				this._timeOutCoroutine = null;
			}
		}
		
		/// <summary>
		/// Keys of the recovery log: the operation list, each operation's kind and its sequence
		/// number, which is also the stock manager's key.
		/// </summary>
		const string RECOVERY_KEY = "operations";
		const string OPERATION_KEY = "operation";
		const string SEQ_KEY = "seq";

		/// <summary>
		/// Keys and operation names used by StockRecoveryPlayer; "bool" carries 1 for true.
		/// </summary>
		const string PLAY_KEY = "play";
		const string BOOL_KEY = "bool";
		const string INDEX_KEY = "index";
		const string SKILL_TARGET_KEY = "skill_target";

		const string TARGET_KEY = "target";
		const string ATTACK_KEY = "attack";

		const string EVOLVE_KEY = "evolve";

		const string MULLIGAN_KEY = "mulligan";
		/// <summary>
		/// An operation may carry this list under any operation kind, and it is collected
		/// regardless of kind.
		/// </summary>
		const string MULLIGAN_ABANDON = "abandoned_cards";

		const string TURN_END_KEY = "turn_end";

		/// <summary>
		/// Choice and select operation names mapped to SELECT_SKILL_OPERATION values in
		/// StockRecoveryPlayer.
		/// </summary>
		const string START_CHOICE_KEY = "start_choice";
		const string START_SELECT_KEY = "start_select";
		const string SELECT_KEY = "select";
		const string CANCEL_SELECT_KEY = "cancel_select";
		const string CANCEL_CHOICE_KEY = "cancel_choice";
		const string COMP_CHOICE_KEY = "comp_choice";
		const string COMP_SELECT_KEY = "comp_select";


		// ----------------------------------------
		// --- RECOVERY
		// ----------------------------------------

		int playIndex = 0;
	}


}
