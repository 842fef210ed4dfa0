/*
 * Handles real-time messages about the opponent in two paths. OnReceiveFast is hooked once the
 * connection succeeds and applies room create and entry results at once, together with win and
 * turn fields. OnReceived is hooked on OnConnectDone. It drops messages that arrive after the room
 * is ready, in battle, or below the skip sequence, and queues the rest while _isMessageSave is
 * true. Otherwise it dispatches each URI to Player notifications or server tasks. SaveMessagePlay
 * turns buffering off and replays the queue in arrival order. Owner and guest take different
 * branches for kick, leave and release.
 */
using System;
using System.Collections.Generic;
using Cute;
using System.Linq;
using static Cute.Toolbox;
using Wizard.Battle.Recovery;

namespace Wizard.RoomMatch
{
	/// <summary>対戦プレイヤーの通信を担うコントローラ</summary>
	public class PlayerControllerForOpponent : PlayerController
	{
		/// <summary>
		/// True from construction and from OnRoomInitializeStart until SaveMessagePlay runs. While
		/// it is true, OnReceived queues messages instead of handling them.
		/// </summary>
		protected bool _isMessageSave { get; set; }

		/// <summary>
		/// Only these URIs can be dropped by sequence number. Every other URI is always handled by
		/// CheckSeqSkip.
		/// </summary>
		private static readonly string[] SEQ_SKIP_LIST =
			new []{
				"RoomEntry",
				"Kick",
				"Leave",
				"Rematch",
				"DeckEntry",
			};
		/// <summary>
		/// Holds messages received while buffering, in arrival order, for SaveMessagePlay to
		/// replay.
		/// </summary>
		private Queue<Dictionary<string, object>> _receivedMessageQueue = new Queue<Dictionary<string, object>>();

		/// <summary>
		/// Highest playSeq to drop for skip-listed URIs. It is used only while _enableSkipSeq is
		/// true.
		/// </summary>
		private int _skipSeqNo;
		private bool _enableSkipSeq;
		/// <summary>
		/// Updated from playSeq on every message that reaches CheckSeqSkip, including messages that
		/// are then skipped.
		/// </summary>
		public int LastReceiveSeqNo { get; private set; }

		private RealTimeNetworkAgent _networkAgent;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="target"></param>
		/// <param name="room"></param>
		public PlayerControllerForOpponent(
			Player target,
			RoomConnectController room
			) : base(target, room)
		{
			_isMessageSave = true;

			// Removing the handler before adding it keeps OnReceived registered once on the agent
			// even if OnConnectDone fires again.
			room.OnConnectDone +=
				() =>
				{
					ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Room);

					_networkAgent = room.NetworkAgent;
					_networkAgent.OnReceivedEvent -= OnReceived;
					_networkAgent.OnReceivedEvent += OnReceived;
				};
		}

		public void OnRoomInitializeStart()
		{
			_isMessageSave = true;
		}

		public void OnConnectSuccess(RealTimeNetworkAgent network)
		{
            // Same remove-then-add pattern, so repeated connection success does not stack
            // handlers.
            network.OnReceivedEvent -= OnReceiveFast;
			network.OnReceivedEvent += OnReceiveFast;
		}

		/// <summary>
		/// Runs for every message, even while OnReceived is buffering, so create and entry results
		/// are applied without waiting. ParseWinCount and ParseTurnSelect run again when OnReceived
		/// later processes the same message.
		/// </summary>
		private void OnReceiveFast(Dictionary<string, object> received)
		{
			if (RecoveryManagerBase.failedRecoveryFlag)
			{
				return;
			}

			var uri = received["uri"].ToString();
			// OwnCtrl is expected to be a PlayerControllerForOwn. Its Target is dereferenced below
			// without a check.
			var ownCtrl = _roomConnectController.OwnCtrl as PlayerControllerForOwn;

			// Only the owner acts on RoomCreate results and only the guest on RoomEntry results.
			// Success marks the room SUCCESS and notifies the battle server path.
			if(uri == "RoomCreate" && ownCtrl.Target.IsOwner)
			{
				if (bool.Parse(received[URI_PARAMETER.isSuccess.ToString()].ToString()))
				{
					_roomConnectController.Result = RoomConnectController.eRESULT.SUCCESS;
					CreateRoomBattleServer(_roomConnectController);
				}
				else
				{
					_roomConnectController.Result = RoomConnectController.eRESULT.CONNECT_ERROR;
				}
			}
			if (uri == "RoomEntry" && !ownCtrl.Target.IsOwner)
			{
				if (bool.Parse(received[URI_PARAMETER.isSuccess.ToString()].ToString()))
				{
					_roomConnectController.Result = RoomConnectController.eRESULT.SUCCESS;
					EnterRoomBattleServer();
				}
				else
				{
					_roomConnectController.Result = RoomConnectController.eRESULT.CONNECT_ERROR;
				}
			}

			ParseWinCount(received);
			ParseTurnSelect(received);
		}

		/// <summary>ルーム再入室の完了通知</summary>
		private void ReceiveRecoveryRoom(Dictionary<string, object> received)
		{
			// userState maps viewer IDs, as strings, to a ready flag, where 1 means ready.
			Dictionary<string, object> userstates = received["userState"] as Dictionary<string, object>;
			if (!userstates.ContainsKey(Target.ViewerId.ToString()))
			{
				//対象プレイヤーの状態がない
				return;
			}
			bool getIsReadyOther = int.Parse(userstates[Target.ViewerId.ToString()].ToString()) == 1;
			// Ready or CancelReady is called only when the server state differs. For example, a
			// local IsReady of false with server value 1 calls Ready.
			if (getIsReadyOther != Target.IsReady)
			{
				if (Target.IsReady)
				{
					CancelReady();
				}
				else
				{
					Ready();
				}
			}
			// Recovery listeners get the server's ready state even when nothing changed.
			if (Target.OnRoomRecovery != null)
			{
				Target.OnRoomRecovery(getIsReadyOther);
			}
		}

		/// <summary>
		/// From now until DisableSkipSeqNumber, skip-listed messages with playSeq at or below seq
		/// are dropped.
		/// </summary>
		public void SetSkipSeqNumber(int seq)
		{
			_skipSeqNo = seq;
			_enableSkipSeq = true;
		}

		public void DisableSkipSeqNumber()
		{
			_enableSkipSeq = false;
		}

		private bool CheckSeqSkip(Dictionary<string, object> received)
		{
			if (received.ContainsKey("playSeq"))
			{
				LastReceiveSeqNo = int.Parse(received["playSeq"].ToString());
			}
			else
			{
				// シーケンスキーがない場合は必ず処理を行う
				return false;
			}

			var uri = received["uri"].ToString();
			foreach (var seqSkipUri in SEQ_SKIP_LIST)
			{
				if (uri == seqSkipUri)
				{
					// Example: with _skipSeqNo 10, a Kick with playSeq 10 is dropped and one with
					// 11 is handled. A DeckSelect with playSeq 5 is handled because it is not
					// listed.
					return _enableSkipSeq && LastReceiveSeqNo <= _skipSeqNo;
				}
			}
			return false;
		}

		private void OnReceived(Dictionary<string, object> received)
		{
			// After room setup completes, or once in the battle scene, messages are dropped rather
			// than queued.
			if (RoomBase.GetInstance() != null && RoomBase.GetInstance().IsRoomReadyComplete)
			{
				// ルーム準備完了後は処理しない
				LocalLog.AccumulateLastTraceLog("PlayerControllerForOpponent OnReceived IsRoomReadyComplete");
				return;
			}
			if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle)
			{
				return;
			}

			// Every message that passes the scene checks updates the agent's sequence tracking,
			// including ones later skipped or queued.
			_networkAgent.UpdateReciveSeqNumber(received);
			if (CheckSeqSkip(received))
			{
				return;
			}

			// Queued messages re-enter OnReceived on replay, so the scene, sequence and skip
			// checks run on them again.
			if (_isMessageSave)
			{
				_receivedMessageQueue.Enqueue(received);
				return;
			}

			var uri = received["uri"].ToString();
			// uri must be a ROOM_URI member name. Enum.Parse throws on any other value, and this
			// happens before the try block.
			var result = (ROOM_URI)Enum.Parse(typeof(ROOM_URI), uri);

			// タイムアウト解放中は解放の通知以外を無視する
			if (RoomBase.GetInstance() != null && RoomBase.GetInstance().IsTimeoutRelease && result != ROOM_URI.Release)
			{
				return;
			}

			var ownCtrl = _roomConnectController.OwnCtrl as PlayerControllerForOwn;

			// リトライ通信
			if (received.ContainsKey("retry"))
			{
				// A message carrying "retry" is handed to the own controller's EmitRetry coroutine
				// and gets no other handling.
				UIManager.GetInstance().StartCoroutine(ownCtrl.EmitRetry(uri));
				return;
			}

			try
			{
				ParseWinCount(received);
				ParseTurnSelect(received);

				switch (result)
				{
					case ROOM_URI.RecoveryRoom:
						ReceiveRecoveryRoom(received);
						break;
					case ROOM_URI.RoomEntry:
						// Deck creation progress restarts for a newly entered opponent. Profile
						// fields are read only when userName is present.
						Target.DeckCreateNumber = 0;
						if (received.ContainsKey("userName"))
						{
							Target.Name = received["userName"].ToString();
							Target.Emblem = long.Parse(received["emblemId"].ToString());
							Target.Degree = int.Parse(received["degreeId"].ToString());
							Target.Country = received["countryCode"].ToString();
							Target.Rank = int.Parse(received["rank"].ToString());
							Target.HighFormatRank = int.Parse(received["maxRank"].ToString());
							// isFriend and isOfficial arrive as 1 or 0, while the guild fields
							// arrive as bool text for bool.Parse.
							Target.IsFriend = int.Parse(received["isFriend"].ToString()) == 1 ? true : false;
							Target.IsSameGuildMember = bool.Parse(received["isGuildMember"].ToString());
							Target.IsJoinGuild = bool.Parse(received["isGuildJoined"].ToString());
							Target.ViewerId = int.Parse(received["oppoId"].ToString());
							Target.IsOfficialUser = int.Parse(received["isOfficial"].ToString()) == 1;
						}
						if (received.ContainsKey("battleNum"))
						{
							// With battleNum present, the total and both win counts are stored.
							// ParseWinCount below then refreshes the UI.
							_roomConnectController.TotalBattleNum = int.Parse(received["battleNum"].ToString());
							Target.OwnerWins = int.Parse(received["ownerWin"].ToString());
							Target.GuestWins = int.Parse(received["guestWin"].ToString());
						}

						ParseWinCount(received);
						// The base EnterRoomServer only calls Target.EnterRoom, which resets the
						// opponent's readiness.
						EnterRoomServer(string.Empty);
						break;

					case ROOM_URI.DeckSelect:
					case ROOM_URI.BeginCreateDeck:
						SelectDeckOpen();
						break;
					case ROOM_URI.DeckConfirm:
						SelectDeckClose();
						break;
					case ROOM_URI.SetupComplete:
						Ready();
						break;
					case ROOM_URI.SetupCancel:
						CancelReady();
						break;
					case ROOM_URI.RoomReady:
						ReadyRoom();
						break;
					case ROOM_URI.Kick:
						// A kick is acted on only while RoomBase reports an opponent in the room.
						if (RoomBase.GetInstance().IsExistOppo)
						{
							ownCtrl.StopEscapeRoomReceiveCorutineAndCloseDialog();

							// The owner receives the result of its own kick and confirms it with a
							// server task before PlayKick. The guest is being kicked, so only the
							// notification is sent.
							if (ownCtrl.Target.IsOwner)
							{
								if (bool.Parse(received[URI_PARAMETER.isSuccess.ToString()].ToString()))
								{
									// isForce is optional. When it is missing, the normal kick
									// task is used.
									if (received.ContainsKey(URI_PARAMETER.isForce.ToString()) && bool.Parse(received[URI_PARAMETER.isForce.ToString()].ToString()))
									{
										ConnectAPI(new OpenRoomBattleForceKickRoomTask(_roomConnectController.IsConvention),
											() => { ownCtrl.PlayKick(); });
									}
									else
									{
										ConnectAPI(new OpenRoomBattleKickRoomTask(_roomConnectController.IsConvention),
											() => { ownCtrl.PlayKick(); });
									}
								}
								else
								{
									RoomBase.ExitFailuredErrorDialog();
								}
							}
							else
							{
								KickRoom();
							}
						}
						break;
					case ROOM_URI.Leave:
						// For the owner, a Leave means the opponent left, so Target is notified of
						// the exit.
						if (ownCtrl.Target.IsOwner)
						{
							ExitRoom(string.Empty);
						}

						// マルチデッキ時の離脱時 ここで状態をリセットしてやらないと次回もしくはゲスト側に残ってしまう
						if (_roomConnectController.IsMultiDeckRule && ownCtrl != null && ownCtrl.Target.IsOwner)
						{
							// The owner resets multi-deck history with false so the old state does
							// not carry over to the next session or to the guest.
							var task = new OpenRoomBattleResetHistoryTask(_roomConnectController.IsConvention);
							task.SetParameter(false);
							ConnectAPI(task, () => { });
						}

						// For the guest, a Leave is the result of its own exit request.
						if (!ownCtrl.Target.IsOwner)
						{
							ownCtrl.StopEscapeRoomReceiveCorutineAndCloseDialog();

							if (bool.Parse(received[URI_PARAMETER.isSuccess.ToString()].ToString()))
							{
								ownCtrl.PlayExitRoom();
							}
							else
							{
								RoomBase.ExitFailuredErrorDialog();
							}
						}
						break;
					case ROOM_URI.Release:
						// The owner confirms release with a close-room task and then calls
						// ReleaseRoom. The guest only receives the close notification.
						if (ownCtrl.Target.IsOwner)
						{
							ownCtrl.StopEscapeRoomReceiveCorutineAndCloseDialog();

							if (bool.Parse(received[URI_PARAMETER.isSuccess.ToString()].ToString()))
							{
								var task = new OpenRoomBattleCloseRoomTask(_roomConnectController.IsConvention);
								ConnectAPI(task, () => { ownCtrl.ReleaseRoom(); });
							}
							else
							{
								RoomBase.ExitFailuredErrorDialog();
							}
						}
						else
						{
							CloseRoom();
						}
						break;

					case ROOM_URI.ForceRelease:
						// The guest starts a forced close on success. The owner runs its own
						// forced-close handling whatever the message says.
						if (!ownCtrl.Target.IsOwner)
						{
							if (bool.Parse(received[URI_PARAMETER.isSuccess.ToString()].ToString()))
							{
								ownCtrl.StartForceCloseRoom();
							}
							else
							{
								RoomBase.ExitFailuredErrorDialog();
							}
						}
						else
						{
							ownCtrl.OwnerForcecloseRoom();
						}
						break;

					case ROOM_URI.ChatStamp:
						// The emote ID sits under "stamp" inside the nested "chatStamp"
						// dictionary. LastEmoteId is stored before listeners are told.
						Dictionary<string, object> emote = received["chatStamp"] as Dictionary<string, object>;
						var emoteId = int.Parse(emote[EMOTE_ID_KEY].ToString());
						Target.LastEmoteId = emoteId;
						base.Emote(emoteId);
						break;

					case ROOM_URI.SelectCardSet:
						// deckNumber updates and reports the opponent's two-pick progress.
						// isFinish only needs to be present, and its value is not read.
						if (received.ContainsKey("deckNumber"))
						{
							Target.DeckCreateNumber = int.Parse(received["deckNumber"].ToString());
							SetNotifyDeckCreateNumber(Target.DeckCreateNumber);
						}
						if (received.ContainsKey("isFinish"))
						{
							SelectDeckClose();
						}
						break;

					case ROOM_URI.RoomNotify:
						Dictionary<string, object> roomNotify = received["notify"] as Dictionary<string, object>;
						// A deck retry notice takes precedence. Wins is read only when no retry
						// key is present.
						if (roomNotify.ContainsKey("retry_deck_create"))
						{
							if (Target.OnTwoPickDeckReset != null)
							{
								Target.OnTwoPickDeckReset();
							}
						}
						else if (roomNotify.ContainsKey("Wins"))
						{
							int enemyWin = int.Parse(roomNotify["Wins"].ToString());
							if (RoomBase.GetInstance() != null)
							{
								// Only the enemy count is updated from this notice.
								RoomBase.GetInstance().SetEnemyWinCount(enemyWin);
							}
						}
						break;

					case ROOM_URI.DeckEntry:
						List<object> deckInfoObj = received["deckList"] as List<object>;
						// The raw deck list is passed to the multi-deck listener without
						// conversion.
						Target.OnMultiDeck(deckInfoObj);
						break;

					case ROOM_URI.Rematch:
						Target.OnMultiDeckRematch();
						// 次回のデッキ入力のために削除 ここでやらないとバトルサーバー側の通知よりレスポンスが速い可能性がある
						{
							// History is reset with true after a rematch unless the room
							// controller marks it to be cleared soon.
							if (!_roomConnectController.IsMultiDeckHistoryClearSoon)
							{
								var task = new OpenRoomBattleResetHistoryTask(_roomConnectController.IsConvention);
								task.SetParameter(true);
								ConnectAPI(task, () => { });
							}
						}
						break;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The flag is cleared before replay, so each dequeued message is processed instead of
		/// being queued again, and the loop runs until the queue is empty.
		/// </summary>
		public void SaveMessagePlay()
		{
			_isMessageSave = false;

			while (0 < _receivedMessageQueue.Count)
			{
				var received = _receivedMessageQueue.Dequeue();
				OnReceived(received);
			}
		}
		public override void Init(bool isRecovery)
		{
			// 相手はなにもしない
		}
		public override void InitilizeRoomBattleServer(string roomId)
		{
			// 相手はなにもしない
		}
		public override void CreateRoomServer(RoomConnectController room)
		{
			// 相手はなにもしない
		}
	}
}
