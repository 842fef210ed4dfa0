/*
 * Base for a controller that pairs one Player with the shared RoomConnectController and relays
 * room events to that Player. Most virtual methods only forward to the matching Player method,
 * which leaves subclasses room to add server calls around them. ConnectAPI and
 * ConnectAPIWithFailedCallBack run a network task on the battle coroutine and track IsConnect.
 * They also hold back room dialogs while the request is in flight. ServerError marks the room
 * result as ERROR and queues an error dialog. ParseWinCount and ParseTurnSelect read optional
 * fields from received messages and push them into players, the room controller and the room UI.
 */
using System;
using System.Collections.Generic;
using Cute;
using Wizard;
using Wizard.ErrorDialog;
using Wizard.Battle.Recovery;
namespace Wizard.RoomMatch
{
	using static Cute.Toolbox;
	/// <summary>プレイヤーの通信を担うコントローラ</summary>
	public abstract class PlayerController
	{
		/// <summary>コマンド用uri</summary>
		public enum ROOM_URI
		{
			/// <summary>再入室</summary>
			Reenter,
			/// <summary>ルーム作成</summary>
			RoomCreate,
			/// <summary>ルーム入室</summary>
			RoomEntry,
			/// <summary>準備完了</summary>
			SetupComplete,
			/// <summary>準備解除</summary>
			SetupCancel,
			/// <summary>追放</summary>
			Kick,
			/// <summary>退出</summary>
			Leave,
			/// <summary>解放</summary>
			Release,
			/// <summary>強制解放</summary>
			ForceRelease,
			/// <summary>デッキ設定中</summary>
			DeckSelect,
			/// <summary>デッキ設定</summary>
			DeckConfirm,
			/// <summary>デッキ作成開始</summary>
			BeginCreateDeck,
			/// <summary>２Pickクラス選択中</summary>
			SelectClass,
			/// <summary>2Pickカード決定中</summary>
			SelectCardSet,
			/// <summary>デッキ選択中（マルチデッキ）</summary>
			DeckEntry,
			/// <summary>再戦（マルチデッキ）</summary>
			Rematch,
			/// <summary>先攻・後攻の決定（マルチデッキ）</summary>
			TurnSelect,
			/// <summary>２Pick選択状況の通知</summary>
			DeckNotify,
			/// <summary>部屋情報の通知</summary>
			RoomNotify,
			/// <summary>チャットスタンプ</summary>
			ChatStamp,
			/// <summary>ルームの準備開始</summary>
			RoomReady,
			/// <summary>ルームの復帰</summary>
			RecoveryRoom,
		}

		/// <summary>コマンド用uriのパラメータ</summary>
		public enum URI_PARAMETER
		{
			/// <summary>処理の成否を通知するパラメータ名</summary>
			isSuccess,
			/// <summary>強制追放か否かのパラメータ名</summary>
			isForce
		}

		/// <summary>来訪者からの応答要求キー</summary>
		protected const string IS_NEED_REPLY_KEY = "isNeedReply";

		/// <summary>エモートURI</summary>
		protected const string EMOTE_URI = "ChatStamp";

		/// <summary>エモートuri用のエモートIDキー</summary>
		protected const string EMOTE_ID_KEY = "stamp";

		/// <summary>対戦部屋コントローラ </summary>
		protected RoomConnectController _roomConnectController;

		/// <summary>通信中かどうかの判定</summary>
		public bool IsConnect;

		/// <summary>kickとdeck_entryの同時発生エラー</summary>
		private const int ERROR_KICK_AND_DECK_ENTRY_SAME_TIME = 1761;
		/// <summary>デッキがリセットされた</summary>
		private const int ERROR_DECK_RESET = 1757;
		/// <summary>BO3時のデッキ数エラー</summary>
		private const int ERROR_BO3_DECK_COUNT = 4002;

		/// <summary>自分の対戦結果</summary>
		public Dictionary<int, Dictionary<int, EventBattleResult>> MyResultMap { get; protected set; }

		/// <summary>対戦相手の対戦結果</summary>
		public Dictionary<int, Dictionary<int, EventBattleResult>> OppoResultMap { get; protected set; }

		/// <summary>
		/// 対応するプレイヤーのデータ
		/// </summary>
		public Player Target
		{
			// Set only by the constructor, so each controller stays bound to one Player for its
			// lifetime.
			get;
			private set;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="target"></param>
		/// <param name="room"></param>
		public PlayerController(Player target, RoomConnectController room)
		{
			Target = target;
			_roomConnectController = room;
		}

		/// <summary>ルーム準備完了</summary>
		public virtual void ReadyRoom()
		{
			Target.ReadyRoom();
		}

		/// <summary>ゲーム開始</summary>
		public virtual void StartBattle()
		{
			Target.StartBattle();
		}

		/// <summary>準備完了</summary>
		public virtual void Ready()
		{
			Target.Ready();
		}

		/// <summary>準備解除</summary>
		public virtual void CancelReady()
		{
			Target.CancelReady();
		}

		/// <summary>デッキ設定</summary>
		public virtual void SelectDeck(DeckData deck, bool isDefaultDeck)
		{
			Target.SelectDeck(deck);
		}

		/// <summary>デッキ設定中</summary>
		public virtual void SelectDeckOpen()
		{
			Target.SelectDeckOpen();
		}

		/// <summary>デッキ設定終了</summary>
		public virtual void SelectDeckClose()
		{
			Target.SelectDeckClose();
		}

		/// <summary>ルーム作成</summary>
		public abstract void CreateRoomServer(RoomConnectController room);

		/// <summary>初期化</summary>
		public abstract void Init(bool isRecovery);

		/// <summary>部屋作成時のバトルサーバへの通知</summary>
		public virtual void CreateRoomBattleServer(RoomConnectController room)
		{
			Target.CreateRoom();
		}

		/// <summary>部屋IDを設定してバトルサーバへの通知開始</summary>
		public abstract void InitilizeRoomBattleServer(string roomId);

		/// <summary>ルーム入室時のゲーム鯖への通知</summary>
		public virtual void EnterRoomServer(string roomId)
		{
			Target.EnterRoom();
		}

		/// <summary>ルーム入室時のバトルサーバへの通知</summary>
		public virtual void EnterRoomBattleServer()
		{
			Target.EnterRoom();
		}

		/// <summary>退出</summary>
		public virtual void ExitRoom(string roomId)
		{
			Target.ExitRoom();
		}

		/// <summary>追放（部屋消しなし）</summary>
		public virtual void KickRoom()
		{
			Target.KickRoom();
		}

		/// <summary>追放（強制追放なら部屋消しあり）</summary>
		public virtual void ForceKickRoom()
		{
			Target.KickRoom();
		}

		/// <summary>ルーム解放の通知</summary>
		public virtual void CloseRoom()
		{
			Target.CloseRoom();
		}

		/// <summary>強制ルーム解放の通知</summary>
		public virtual void ForceCloseRoom()
		{
			Target.ForceCloseRoom();
		}

		/// <summary>エモート</summary>
		public virtual void Emote(int id)
		{
			Target.Emote(id);
		}

		public virtual void NotifyDeckCreateNumber(Dictionary<string, object> received)
		{
			Target.NotifyDeckCreateNumber(received);
		}

		public void SetNotifyDeckCreateNumber(int num)
		{
			Target.OnSetNotifyDeckCreateNumber(num);
		}

		/// <summary>
		/// The server's integer is cast straight to FirstTurn with no range check, so its values
		/// must match the enum's.
		/// </summary>
		public virtual void ChangeFirstTurnSetting(int setting)
		{
			var turn = (RoomConnectController.FirstTurn)setting;
			// INVALID does not overwrite the stored setting, so Target is told the previously chosen
			// turn type instead.
			if (turn != RoomConnectController.FirstTurn.INVALID)
			{
				_roomConnectController.FirstTurnType = turn;
			}
			Target.FirstTurnSetting(_roomConnectController.FirstTurnType);
		}

		/// <summary>BattleServerへのNetworkTask通信</summary>
		public void ConnectAPI(BaseTask task, Action callback = null)
		{
			// IsConnect is cleared again by the success callback, NetWorkConnectError or
			// ServerError, depending on how the request ends.
			IsConnect = true;
			// Adapts the parameterless callback to the result-code signature that
			// NetworkManager.Connect expects. The code itself is ignored.
			Action<NetworkTask.ResultCode> argCallBack = (code) =>
			{
				callback.Call();
			};

			// Room dialogs stay disabled while the request runs. The success callback and
			// ServerError turn them back on.
			RoomConnectController.RoomDialog.PermissionDialogCreate = false;

			task.SkipAllCuteResultCodeCheckErrorPopup();

			// Runs on the BattleCoroutine singleton, passing separate handlers for success,
			// network failure and server error. The three trailing flags are passed as
			// NetworkManager.Connect defines them.
			BattleCoroutine.GetInstance().StartCoroutine(NetworkManager.Connect(task, (code) =>
			{
				IsConnect = false;
				argCallBack(code);
				RoomConnectController.RoomDialog.PermissionDialogCreate = true; // 最終的に必ずtrueに戻す
			},
			NetWorkConnectError,
			ServerError,
			true,
			false,
			true));
		}

		/// <summary>
		/// Works like ConnectAPI, except that a network failure also runs failedCallBack after
		/// NetWorkConnectError. Server errors still go only to ServerError, so failedCallBack does
		/// not run for them.
		/// </summary>
		public void ConnectAPIWithFailedCallBack(BaseTask task, Action callback, Action failedCallBack)
		{
			IsConnect = true;
			Action<NetworkTask.ResultCode> argCallBack = (code) =>
			{
				callback.Call();
			};
			Action<NetworkTask.ResultCode> errorCallBack = (code) =>
			{
				NetWorkConnectError(code);
				failedCallBack.Call();
			};

			RoomConnectController.RoomDialog.PermissionDialogCreate = false;

			task.SkipAllCuteResultCodeCheckErrorPopup();

			BattleCoroutine.GetInstance().StartCoroutine(NetworkManager.Connect(task, (code) =>
			{
				IsConnect = false;
				argCallBack(code);
				RoomConnectController.RoomDialog.PermissionDialogCreate = true; // 最終的に必ずtrueに戻す
			},
			errorCallBack,
			ServerError,
			true,
			false,
			true));
		}

		/// <summary>APIのサーバエラー通知</summary>
		private void ServerError(int in_ErrorNo)
		{
			// Loading overlays are closed first so the error handling below is not hidden behind
			// them.
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
			UIManager.GetInstance().closeInSceneLoading(true);

			// For a visitor, these two codes end the request quietly. No result change, no dialog
			// and no scene change follow.
			if (_roomConnectController.Mode == RoomConnectController.eMODE.VISITOR)
			{
				// 普通にエラーハンドリングしてはいけないエラー（リトライ、ポップアップ、退出、ドアフェードなし）
				if (in_ErrorNo == ERROR_KICK_AND_DECK_ENTRY_SAME_TIME ||
					in_ErrorNo == ERROR_DECK_RESET)
				{
					IsConnect = false;
					RoomConnectController.RoomDialog.PermissionDialogCreate = true;
					return;
				}
			}

			// The deck-count flag is recorded, and then the normal error path below still runs.
			if (in_ErrorNo == ERROR_BO3_DECK_COUNT)
			{
				//BO3時のデッキ数エラーを記録
				_roomConnectController.IsEnterErrorDeckCount = true;
			}

			IsConnect = false;
			_roomConnectController.Result = RoomConnectController.eRESULT.ERROR;
			var dialog = ErrorDialog.Dialog.Create(in_ErrorNo);

			// For this code, outside the Guild and MyPage scenes, the button is relabelled to
			// return to MyPage and also discards the room info. In those two scenes the dialog
			// keeps its default button.
			if (in_ErrorNo == 1751 &&
				UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Guild &&
				UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.MyPage)
			{
				// マイページへ戻るボタンを設定
				dialog.SetButtonText(Data.SystemText.Get("System_0010"));
				dialog.onPushButton1 = () =>
				{
					// ルーム情報の破棄
					RoomBase.DestroyMyRoomInfo();

					// マイページに戻る
					UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, null);
				};
			}
			// The dialog is pushed onto the room dialog stack before dialog creation is allowed
			// again.
			RoomConnectController.RoomDialog.PushDialogStack(dialog);

			RoomConnectController.RoomDialog.PermissionDialogCreate = true;
		}

		/// <summary>ネットワーク通信エラー通知</summary>
		private void NetWorkConnectError(NetworkTask.ResultCode error)
		{
			// Network failures only clear the connecting flag. No dialog is created here.
			IsConnect = false;
		}


		/// <summary>ルームの作り直し時における各player情報のクリア</summary>
		public void OnRoomReCreate()
		{
			// Recreating the room only resets readiness. Profile and win data are kept.
			Target.Clear();
		}

		/// <summary>追放時における各player情報のクリア</summary>
		public void OnKick()
		{
			Target.Clear();
		}

		/// <summary>WinCount更新</summary>
		protected void ParseWinCount(Dictionary<string, object> received)
		{
			// ownerWin gates the update, so any message carrying ownerWin must also carry
			// guestWin, or int.Parse fails on the missing key.
			if (received.ContainsKey("ownerWin"))
			{
				int ownerWin = int.Parse(received["ownerWin"].ToString());
				int guestWin = int.Parse(received["guestWin"].ToString());

				// データ更新
				Target.OwnerWins = ownerWin;
				Target.GuestWins = guestWin;

				// Copies the counts into the local player's data too, so both Player objects hold
				// the same score.
				if (_roomConnectController != null && _roomConnectController.OwnCtrl != null)
				{
					// 自分側の勝利数も更新しておく
					_roomConnectController.OwnCtrl.Target.OwnerWins = ownerWin;
					_roomConnectController.OwnCtrl.Target.GuestWins = guestWin;
				}
				// ダイアログ表示更新
				if(RoomBase.GetInstance() != null)
				{
					// The display treats Target as the other side, as in
					// PlayerControllerForOpponent. For example, with ownerWin 2, guestWin 1 and
					// the opponent owning the room, the local player is shown 1 and the enemy 2.
					if(Target.IsOwner)
					{
						RoomBase.GetInstance().SetPlayerWinCount(guestWin);
						RoomBase.GetInstance().SetEnemyWinCount(ownerWin);
					}
					else
					{
						RoomBase.GetInstance().SetPlayerWinCount(ownerWin);
						RoomBase.GetInstance().SetEnemyWinCount(guestWin);
					}
				}
			}
		}

		/// <summary>ターン設定更新</summary>
		protected void ParseTurnSelect(Dictionary<string, object> received)
		{
			// turnSelect is optional. When it is present, ChangeFirstTurnSetting stores it and
			// notifies Target.
			if (received.ContainsKey("turnSelect"))
			{
				int turnSelect = int.Parse(received["turnSelect"].ToString());
				ChangeFirstTurnSetting(turnSelect);
			}
		}
	}
}
