/*
 * Drives a spectator's view of a room match. One instance backs each of the two watched players,
 * OwnCtrl and OppoCtrl; the owner-side instance polls the server and both instances parse the
 * replies. After the room connection completes, the owner starts StartWatch, which sends InitWatch
 * until a reply arrives and then sends Watch messages on an interval. OnReceived passes replies to
 * ReceivedInitWatch or ReceivedWatch, and ParseWatchData turns each reply into a per-player state
 * number plus updates to room UI, win counts, decks and Two Pick draft data. Once both controllers
 * reach BATTLE, WaitTillBattleCreate waits for the battle scene, calls the do-watch API and hands
 * battle messages to a WatchDataHandler. Timeout coroutines end the session with a dialog or a
 * scene change when replies stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard.Scripts.Network.Data.TableData.Arena;

namespace Wizard.RoomMatch
{
	using Deck = Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck;

	/// <summary>
	/// ルームマッチ観戦用のプレイヤー管理基本クラス
	/// </summary>
	public class PlayerControllerForWatching : PlayerController
	{
		/// <summary>
		/// Threshold that _roomTimeOutCounter must reach in StartWatch before _isTimeOutSelf is
		/// set, and the length ResetWatchHandler passes to StartResultTimeOut.
		/// </summary>
		protected const int ROOM_TIME_OUT = 30;
		/// <summary>
		/// Elapsed-time threshold, compared against NetworkUtility.GetTimeSpanSecond in StartWatch,
		/// after which an unanswered InitWatch is sent again.
		/// </summary>
		private const float INIT_WATCH_TIME_OUT_MILLI_SECOND = 15f;

		public const string MULTI_DECK_KEY_REMATCH = "MultiDeckRematch";

		/// <summary>
		/// Numeric order matters: StartWatch tests state &lt;= READY and ParseWatchData tests state
		/// &gt;= LOAD, so any new value must keep that ordering. The values arrive from the server
		/// in roomInfo, keyed by viewer id.
		/// </summary>
		protected enum STATE
		{
			INIT = -1,		// 初期

			PREPARATION = 200,	// 参加

			READY = 201,		// 準備完了
			LOAD = 202,			// ロード中(親のみ）
			LOADEND = 310,		// ロード完了
			BATTLE = 400,		// バトル中

			/// <summary>
			/// MAX shares BATTLE's value, so no state above BATTLE is defined.
			/// </summary>
			MAX = 400,
		}

		/// <summary>
		/// Member names are sent and matched as strings through ToString and Enum.Parse, so
		/// renaming a member changes what goes over the wire.
		/// </summary>
		public enum SEND_PARAMETER
		{
			InitWatch,
			Watch,
			users,
			wSeq, // watchSequenceNum
			pRSeq, //playResultSequenceNum
		}

		/// <summary>
		/// Sequence number of the last playlist_room entry processed by ParseWatchData. The owner
		/// instance sends it back as pRSeq in each pre-battle Watch poll.
		/// </summary>
		public int SeqenceNo{ get; set; }

		/// <summary>
		/// Last state number from ParseWatchData for this player. It starts at INIT so that the
		/// first PREPARATION reply does not trigger CancelReady.
		/// </summary>
		private int _currentState = (int)STATE.INIT;
		/// <summary>
		/// Two Pick draft progress for this player. TwoPickReset replaces the owner controller's
		/// instance rather than this one.
		/// </summary>
		public TwoPickWatchData TwoPickData = new TwoPickWatchData ();

		/// <summary>
		/// Set by the onStartOpening callback in WaitTillBattleCreate once the WatchDataHandler is
		/// built. StartWatch only sends wSeq acknowledgements while it is true.
		/// </summary>
		private bool _isBattleWatchStart = false;
		private const float WATCH_INTERVAL = 2f;
		private const int LOADING_TIMER = 30;
		private const string KEY_LEAVE = "Leave";
		private const string KEY_KICK = "Kick";
		private const int SIMPLE_STAGE_FIELD_ID = 9;
		/// <summary>
		/// Minimum gap between Watch emits in StartWatch. It is reset to WATCH_INTERVAL on connect
		/// and in ResetWatchHandler, and lowered to ADMIN_WATCH_INTERVAL for admin accounts when
		/// the battle opens.
		/// </summary>
		private float _watchEmitInterval = WATCH_INTERVAL;

		/// <summary>
		/// Set once ParseWatchData has applied a uinfoList. ReceivedWatch only readies the room and
		/// checks for battle start while it is true.
		/// </summary>
		bool isExistBattle = false;

		/// <summary>
		/// Makes OnSuccessWatchRoom skip base.EnterRoomServer on the first successful watch call
		/// and run it on later ones.
		/// </summary>
		private bool isEmitEnterRoom = false;

		/// <summary>
		/// While true, StartWatch leaves pRSeq out of Watch polls. The connect callback clears it
		/// and ResetWatchHandler sets it again.
		/// </summary>
		public bool isRoomEmitWait = true;
		/// <summary>
		/// Set by OnReceived when an InitWatch reply has been parsed. StartWatch keeps resending
		/// InitWatch until then.
		/// </summary>
		private bool isReceivedInitWatch = false;
		NetworkWatchBattleMgr _networkBattleMgr;
		WatchDataHandler _watchDataHandler;

		/// <summary>
		/// Handle of the running StartWatch coroutine, kept so that a reconnect can stop the old
		/// loop before starting a new one.
		/// </summary>
		UnityEngine.Coroutine _coroutineBeforeBattle;
		/// <summary>
		/// waitTime from the InitWatch reply, passed on to the WatchDataHandler constructor.
		/// </summary>
		private float _constWaitTime = 0f;
		/// <summary>
		/// This field and the next both run StartTimeOutCorutine. Whether _timeOutResultCoroutine
		/// is set decides how that coroutine ends.
		/// </summary>
		UnityEngine.Coroutine _timeOutCoroutine;
		UnityEngine.Coroutine _timeOutResultCoroutine;

		/// <summary>
		/// Sum of the elapsed values measured between Watch emits. ParseWatchData zeroes it on
		/// every Watch reply, so it only grows while replies are missing.
		/// </summary>
		private float _roomTimeOutCounter = 0f;
		private const float ADMIN_WATCH_INTERVAL = 0.2f;

		/// <summary>
		/// Recomputed on each emit cycle from _roomTimeOutCounter. When it is set and the state is
		/// READY or below, the owner leaves the room.
		/// </summary>
		protected bool _isTimeOutSelf = false;
		/// <summary>
		/// Stays false until a uinfoList arrives. Until then each Watch poll asks the server to
		/// resend battle data.
		/// </summary>
		private bool _receivedBattleInfo = false;

		// ツーピックのカード選択状態を保存しとくための
		List< int > _saveTwoPickDeck = new List< int >();
		/// <summary>
		/// Side picked on each draft turn, in turn order. ParseTwoPickSelectCard appends to it and
		/// GetTwoPickSelectSide reads it with the turn as index.
		/// </summary>
		List< TwoPickCardSelectBase.PICK_SIDE > _selectPickSide = new List< TwoPickCardSelectBase.PICK_SIDE >();

		/// <summary>
		/// Set on the owner controller when either controller sees leaveCount change. StartWatch
		/// consumes it by zeroing SeqenceNo before it adds the next pRSeq.
		/// </summary>
		bool resetSeq;

		/// <summary>
		/// ２ピック選択結果を保存しておく構造体
		/// </summary>
		public struct TwoPickChoice
		{
			/// <summary>
			/// The two cards of one offered pair. A default-constructed value holds 0 for both.
			/// </summary>
			int Card1;
			int Card2;

			/// <summary>
			/// Takes the first two entries of the list, so the list needs at least two. Any further
			/// entries are ignored.
			/// </summary>
			public TwoPickChoice( List< int > cards )
			{
				Card1 = cards[ 0 ];
				Card2 = cards[ 1 ];
			}

			/// <summary>
			/// カード番号が存在するか
			/// </summary>
			/// <returns><c>true</c>, if exist card no was ised, <c>false</c> otherwise.</returns>
			/// <param name="cardNo">Card no.</param>
			public bool IsExistCardNo( int cardNo )
			{
				// Order does not matter: the pair (5, 9) matches both 9 and 5.
				return ( Card1 == cardNo || Card2 == cardNo );
			}
		}

		/// <summary>
		/// leaveCount last seen from the server. A different value in a Watch reply means a player
		/// left, which resets room state in ParseWatchData.
		/// </summary>
		private int _leaveCount = 0;

		public PlayerControllerForWatching( Player target, RoomConnectController room ) : base( target, room )
		{
			isRoomEmitWait = true;
			_isBattleWatchStart = false;

			// Runs on every completed room connection, including reconnects, and resets the
			// polling flags before polling starts again.
			_roomConnectController.OnConnectDone += ()=> {
				ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus ( RealTimeNetworkBattleAgent.MatchingStatus.Room );

				_watchEmitInterval = WATCH_INTERVAL;

				//-Room-
				isExistBattle = false;
				isReceivedInitWatch = false;

				// Only the owner controller polls, so only it restarts StartWatch. Any previous
				// loop and watch handler are torn down first, so the old loop does not keep
				// sending alongside the new one.
				if ( Target.IsOwner ) 
				{
					if (_coroutineBeforeBattle != null)
					{
						_roomConnectController.NetworkAgent.StopCoroutine ( _coroutineBeforeBattle );
						_coroutineBeforeBattle = null;
					}

					// Init
					if (_watchDataHandler != null)
					{
						_watchDataHandler.Stop ();
						_roomConnectController.NetworkAgent.OnReceivedEvent -= _watchDataHandler.OnBattleReceived;

						_watchDataHandler = null;
					}

					_coroutineBeforeBattle = _roomConnectController.NetworkAgent.StartCoroutine(	StartWatch() )   ;
				}

				// Both controllers subscribe here, so each server message reaches both of them and
				// each filters the reply by its own viewer id.
				_roomConnectController.NetworkAgent.OnReceivedEvent += OnReceived;
				// Clearing this flag lets StartWatch add pRSeq, counting from SeqenceNo 0.
				isRoomEmitWait = false;
				SeqenceNo = 0;
			};
		}

		/// <summary>
		/// 観戦用のハンドラリセット処理
		/// </summary>
		public void ResetWatchHandler()
		{
			// Returns to pre-battle polling after a battle. Dropping the handler makes StartWatch
			// go back to Watch polls and lets OnReceived dispatch again.
			_watchEmitInterval = WATCH_INTERVAL;
			//-Room-
			if ( _watchDataHandler != null )
			{
				_watchDataHandler.Stop ();
				_roomConnectController.NetworkAgent.OnReceivedEvent -= _watchDataHandler.OnBattleReceived;
			}
			_watchDataHandler = null;
			_roomTimeOutCounter = 0f;
			isExistBattle = false;
				
			// ReceivedWatch unsubscribed OnReceived when both players reached BATTLE, so it is
			// added back here.
			_roomConnectController.NetworkAgent.OnReceivedEvent += OnReceived;
			if (Target.IsOwner)
			{
				// The owner arms a ROOM_TIME_OUT result timeout here, and ResetReceiveEvent stops
				// it when the result check finishes.
				StartResultTimeOut (ROOM_TIME_OUT);
			}
			// pRSeq stays out of polls until the next connect callback clears this flag.
			isRoomEmitWait = true;
		}

		/// <summary>
		/// リザルトチェックが終わったら呼び出される
		/// </summary>
		public void ResetReceiveEvent()
		{
			// Counterpart of ResetWatchHandler: it stops the owner's result timeout and detaches
			// OnReceived.
			if (Target.IsOwner)
			{
				StopResultTimeOut ();
			}
			_roomConnectController.NetworkAgent.OnReceivedEvent -= OnReceived;
		}

		/// <summary>
		/// 現在の状態を返す
		/// </summary>
		/// <returns>The current state.</returns>
		public int GetCurrentState()
		{
			return _currentState;
		}

		/// <summary>
		/// 観戦を行い始める為の準備
		/// </summary>
		/// <returns>The watch.</returns>
		IEnumerator StartWatch()
		{
			// Started only by the owner. It runs as a coroutine on the NetworkAgent until the
			// agent is gone.
			LocalLog.AccumulateLastTraceLog( "StartWatch" );
			// InitWatch replies write to RoomBase, so the first emit waits until the room UI
			// instance exists.
			while ( RoomBase.GetInstance() == null )
			{
				yield return null;
			}
			LocalLog.AccumulateLastTraceLog( "Instance End" );
			DateTime nowTimer = TimeUtil.GetAbsoluteTime();
			long startTick = nowTimer.Ticks;

			_roomConnectController.NetworkAgent.EmitMsgPack(
				SEND_PARAMETER.InitWatch.ToString(),
				RealTimeNetworkAgent.EmitCategory.watch, null, null, true, false, -1);

			// OnReceived sets isReceivedInitWatch. Until then InitWatch is resent each time the
			// threshold has elapsed, and the start tick is taken again after every resend.
			while ( isReceivedInitWatch == false )
			{
				// 一定時間たったら再送信
				if ( NetworkUtility.GetTimeSpanSecond( startTick ) >= INIT_WATCH_TIME_OUT_MILLI_SECOND && _roomConnectController.NetworkAgent != null )
				{
					nowTimer = TimeUtil.GetAbsoluteTime();
					startTick = nowTimer.Ticks;

					_roomConnectController.NetworkAgent.EmitMsgPack(
						SEND_PARAMETER.InitWatch.ToString(),
						RealTimeNetworkAgent.EmitCategory.watch, null, null, true, false, -1);
				}
				yield return null;
			}

            DateTime now = DateTime.Now;
            long aliveSendTimer = now.Ticks;
            LocalLog.AccumulateLastTraceLog( "Watch EmitStart" );
			// Polling loop, which ends only when NetworkAgent is null.
			while ( true )
			{
				if ( _roomConnectController.NetworkAgent == null )
				{
					LocalLog.AccumulateLastTraceLog( "Watch Loop Break" );
					break;
				}
				// Each pass measures the time since the last emit with GetTimeSpanMilliSecond and
				// emits once that reaches _watchEmitInterval.
				float diffTime = NetworkUtility.GetTimeSpanMilliSecond( aliveSendTimer );
				if ( diffTime >= this._watchEmitInterval )
				{
					nowTimer = TimeUtil.GetAbsoluteTime();
					aliveSendTimer = DateTime.Now.Ticks;
					_isTimeOutSelf = false;

					// With no reply in between, each emit adds its measured gap here. Once the
					// integer part reaches 30, _isTimeOutSelf is set for this cycle.
					_roomTimeOutCounter += diffTime;
					if ( ( int )_roomTimeOutCounter >= ROOM_TIME_OUT )
					{
						_isTimeOutSelf = true;
					}

					// No watch handler means the room is still before or between battles, so a
					// Watch poll carrying both viewer ids is sent.
					if ( _watchDataHandler == null )
					{

						// userの情報を最新化
						List<int> usersTemp = new List<int> ();
						usersTemp.Add ( _roomConnectController.OwnCtrl.Target.ViewerId );
						usersTemp.Add ( _roomConnectController.OppoCtrl.Target.ViewerId );

						Dictionary<string, object> dicTemp = new Dictionary<string, object> ();
						dicTemp.Add ( SEND_PARAMETER.users.ToString(), usersTemp.ToArray() );

						// 初回接続は現状の情報をすべて取得するようにする
						if ( _receivedBattleInfo == false )
						{
							dicTemp.Add ( "resendBattleData", "1" );
						}
						// pRSeq is the last playlist_room seq processed. A leave flagged through
						// resetSeq zeroes it first.
						if ( !isRoomEmitWait )
						{

							if ( resetSeq )
							{
								SeqenceNo = 0;
								resetSeq = false;
							}
							dicTemp.Add ( SEND_PARAMETER.pRSeq.ToString(), SeqenceNo );
						}

						// シーケンス数を送る
						_roomConnectController.NetworkAgent.EmitMsgPack (
							SEND_PARAMETER.Watch.ToString(), 
							RealTimeNetworkAgent.EmitCategory.watch, dicTemp, null, false, false, -1 );

						// ３０秒通信がなかったら落ちるように
						if ( _isTimeOutSelf && GetCurrentState () <= ( int )STATE.READY ) 
						{
							// Self-timeout leaves the room only while this player's state is READY
							// or lower. From LOAD onward this check does not end the session.
							_roomConnectController.IsDisconnectSelf = true;
							ExitRoom ( _roomConnectController.RoomID );
						}

					}
					else
					{
						// Battle phase. Nothing is sent until onStartOpening has built the handler
						// and set _isBattleWatchStart.
						if ( _isBattleWatchStart == true )
						{
							// When the first cards are set but the battle cannot take data yet,
							// the loop waits a frame before going on.
							if ( _watchDataHandler.IsSetFirstCards == true && ( ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk( null, false ) == false ) )
							{
								yield return null;
							}

							// wSeq is sent only once the handler's current sequence has caught up
							// with the highest sequence it has received.
							if ( _watchDataHandler.GetCurrentSequenceNumber() == _watchDataHandler.receivedMaxSequenceNum )
							{
								// 受信したシーケンス数を通知する。
								Dictionary<string, object> dicTemp = new Dictionary<string, object> ();
								dicTemp.Add ( SEND_PARAMETER.wSeq.ToString(), _watchDataHandler.GetWatchSequenceNum () );

								_roomConnectController.NetworkAgent.EmitMsgPack(
									SEND_PARAMETER.Watch.ToString(), 
									RealTimeNetworkAgent.EmitCategory.watch, dicTemp, null, false, false, -1);
							}
						}
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Watching needs no init step, so this only reports success to the connect controller.
		/// </summary>
		public override void Init(bool isRecovery)
		{
			_roomConnectController.Result = RoomConnectController.eRESULT.SUCCESS;
		}

		/// <summary>
		/// ルームバトル用の接続
		/// </summary>
		public override void EnterRoomBattleServer()
		{
			// No battle-server connection is made while watching, so success is reported at once.
			_roomConnectController.Result = RoomConnectController.eRESULT.SUCCESS;
		}

		/// <summary>
		/// ルームバトルサーバーの初期化
		/// </summary>
		/// <param name="roomId">Room identifier.</param>
		public override void InitilizeRoomBattleServer( string roomId )
		{
			// Multi-deck rooms first fetch match history through the convention or open-room API.
			// Success is set only in that API's callback, and errors go to ServerError. Other
			// rules succeed at once.
			_roomConnectController.RoomID = roomId;

			if ( _roomConnectController.IsMultiDeckRule == true )
			{
				// 履歴取得API
				RoomBattleGetHistoryTaskBase task = null;
				if ( _roomConnectController.IsConvention == true )
				{
					var conventionTask = new ConventionRoomBattleGetHistoryTask();
					conventionTask.SetParameter( roomId, _roomConnectController.ConventionInfo.Id );
					task = conventionTask;
				}
				else
				{
					var orGetHistoryTask = new OpenRoomBattleGetHistoryTask();
					orGetHistoryTask.SetParameter( roomId );
					task = orGetHistoryTask;
				}
				
				System.Action onSuccess = () =>
				{
					_roomConnectController.Result = RoomConnectController.eRESULT.SUCCESS;
				};
				ConnectAPI( task, onSuccess );
			}
			else
			{
				_roomConnectController.Result = RoomConnectController.eRESULT.SUCCESS;
			}
		}

		/// <summary>
		/// 観戦でルームサーバーに接続
		/// </summary>
		/// <param name="roomId">Room identifier.</param>
		public override void EnterRoomServer( string roomId )
		{

			// Calls the watch API for the room, using the convention or open-room variant. On
			// success the rule is stored, and for multi-deck rules the history API runs before
			// OnSuccessWatchRoom. Both paths end in OnSuccessWatchRoom.
			_roomConnectController.RoomID = roomId;
			RoomBattleWatchTaskBase task = null;
			// Kept separately so the success callback can copy convention info from the convention
			// task.
			ConventionRoomBattleWatchTask conventionRoomWatchTask = null;

			if ( _roomConnectController.IsConvention == true )
			{
				conventionRoomWatchTask = new ConventionRoomBattleWatchTask();
				conventionRoomWatchTask.SetParameter( roomId, _roomConnectController.ConventionInfo.Id );
				task = conventionRoomWatchTask;
			}
			else
			{
				OpenRoomBattleWatchTask orWatchTask = new OpenRoomBattleWatchTask();
				orWatchTask.SetParameter( roomId );
				task = orWatchTask;
			}
			
			System.Action onSuccess = () =>
			{
				// ルール
				_roomConnectController.Rule = task.rule;

				if ( conventionRoomWatchTask != null )
				{
					_roomConnectController.SetConventionInfo( conventionRoomWatchTask );
				}

				if ( _roomConnectController.IsMultiDeckRule == true )
				{
					// 履歴取得API
					RoomBattleGetHistoryTaskBase task2 = null;
					if ( _roomConnectController.IsConvention == true )
					{
						var conventionTask = new ConventionRoomBattleGetHistoryTask();
						conventionTask.SetParameter( roomId, _roomConnectController.ConventionInfo.Id );
						task2 = conventionTask;
					}
					else
					{
						var orGetHistoryTask = new OpenRoomBattleGetHistoryTask();
						orGetHistoryTask.SetParameter( roomId );
						task2 = orGetHistoryTask;
					}

					System.Action onSuccess2 = () =>
					{
						OnSuccessWatchRoom( task, roomId );
					};
					ConnectAPI( task2, onSuccess2 );
				}
				else
				{
					OnSuccessWatchRoom( task, roomId );
				}
			};
			
			ConnectAPI( task, onSuccess );
		}

		/// <summary>
		/// 順番が入れ替わるので処理を統一
		/// </summary>
		/// <param name="task"></param>
		/// <param name="roomId"></param>
		private void OnSuccessWatchRoom(RoomBattleWatchTaskBase task,string roomId)
		{
			// The API's result_reason becomes the connect result. Only SUCCESS goes on to fill
			// both player slots from owner_info and visitor_info.
			_roomConnectController.Result = ( RoomConnectController.eRESULT )task.result_reason;

			// ルームIDを返す
			if ( _roomConnectController.Result == RoomConnectController.eRESULT.SUCCESS )
			{
				SetupUserInfo ( task.owner_info, _roomConnectController.OwnCtrl.Target );
				SetupUserInfo ( task.visitor_info, _roomConnectController.OppoCtrl.Target );

				// The node server URL and the resource version are set before base.EnterRoomServer
				// runs below.
				CustomPreference.SetNodeServerURL( task.node_server_url );

				// 接続完了
				APPInitializer.ResourceUtilityInit( task.version_to );
				// The first success only sets isEmitEnterRoom, so base.EnterRoomServer runs from
				// the second success onward. For example, call 1 skips the base call and call 2
				// makes it.
				if ( isEmitEnterRoom == true )
				{
					base.EnterRoomServer( roomId );
				}
				isEmitEnterRoom = true;

				// フォーマット情報更新
				_roomConnectController.Format = task.Format;
				// Format.Max leaves Data.CurrentFormat unchanged; any other value replaces it.
				if ( task.Format != Format.Max )
				{
					// フォーマット情報更新
					Data.CurrentFormat = task.Format;
				}
			}
		}

		/// <summary>
		/// 二重格納を回避する
		/// </summary>
		/// <param name="userInfo">User info.</param>
		/// <param name="player">Player.</param>
		private void SetupUserInfo( RoomBattleWatchTaskBase.UserInfo userInfo, Player player )
		{
			// ViewerId is zeroed first so that a null userInfo leaves the slot without a viewer
			// id. ParseWatchData relies on this when a guest leaves. The other fields keep their
			// old values in that case.
			player.ViewerId= 0;

			if( userInfo == null )
			{
				return;
			}

			player.ViewerId = userInfo.viewerId;
			player.IsFriend = false; // このクラスの都合上、必ずfalse。
			player.Name = userInfo.userName;

			player.Emblem = userInfo.emblemId;
			player.Degree = userInfo.degreeId;
			player.Country = userInfo.countryCode;
			player.BattlePoint = userInfo.battlePoint;
			player.Rank = userInfo.rank;
			player.IsOfficialUser = userInfo.IsOfficialUser;
		}

		/// <summary>
		/// API接続
		/// </summary>
		/// <param name="task">Task.</param>
		/// <param name="callback">Callback.</param>
		private void ConnectAPI( BaseTask task,Action callback)
		{
			// Wraps the plain callback to fit NetworkManager.Connect's success signature. The
			// result code is ignored.
			System.Action<Cute.NetworkTask.ResultCode> onSuccess =
				(Cute.NetworkTask.ResultCode code) =>
			{
				callback.Call();
			};

			// The task's own result-code popups are turned off, and failures are reported through
			// ServerError instead.
			task.SkipAllCuteResultCodeCheckErrorPopup();
			// APIの共通のパラメータ且つ条件検索をせずAPI通信をする
			BattleCoroutine.GetInstance().StartCoroutine ( Cute.Toolbox.NetworkManager.Connect ( task, onSuccess, null, ServerError ) );
		}

		/// <summary>
		/// サーバーからのエラー。
		/// </summary>
		/// <param name="in_ErrorNo">In_ error no.</param>
		private void ServerError( int in_ErrorNo )
		{
			// Any API failure marks the connection as ERROR before the dialog is chosen.
			_roomConnectController.Result = RoomConnectController.eRESULT.ERROR;

			// ギルド・マイページ以外ではダイアログからマイページへ戻す
			if( in_ErrorNo == (int)BusinessLogicAPI.eERRORNO.APP0016 &&
				UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Guild &&
				UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.MyPage )
			{
				// For APP0016 outside Guild and MyPage, the dialog button leads back to MyPage and
				// first ends a loading battle if there is one. Other errors get a plain error
				// dialog. Closing the loading indicator and quitting matching happen for every
				// code.
				DialogBase dialog = ErrorDialog.Dialog.Create( in_ErrorNo );
				dialog.SetButtonText(Data.SystemText.Get("System_0010"));
				dialog.onPushButton1 = delegate()
				{
					// 戦闘用シーン読み込み中
					if( GameMgr.GetIns().GetBattleCtrl() != null )
					{
						UIManager.GetInstance().StartCoroutine(
							BattleEndCoroutin( ChangeScene ) );
					}
					else
					{
						// マイページへ
						UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
					}
				};
			}
			else
			{
				ErrorDialog.Dialog.Create( in_ErrorNo );
			}

			// ロード削除
			UIManager.GetInstance().closeInSceneCenterLoading( true );

			// 参加しているマッチングを弾く
			if ( _roomConnectController.MatchingClass != null )
			{
				_roomConnectController.MatchingClass.QuitMatching( false );
			}
		}

		/// <summary>
		/// Raises the received event.
		/// </summary>
		/// <param name="received">Received.</param>
		void OnReceived( Dictionary<string, object> received )
		{
			// Result用の情報をパース
			ParseWinCount (received);
			// ParseWinCount above and this call run before the handler check, so they still see
			// messages after the battle watch has begun.
			ParseTurnSelect (received);

			// With a WatchDataHandler installed, battle messages belong to it and room dispatch
			// stops here.
			if(_watchDataHandler != null) {
				return;
			}

			// The uri must name a SEND_PARAMETER member, since Enum.Parse throws otherwise. The
			// users, wSeq and pRSeq uris fall through to default.
			switch(( SEND_PARAMETER )Enum.Parse(typeof( SEND_PARAMETER ), received["uri"].ToString()))
			{
			case SEND_PARAMETER.InitWatch:
				ReceivedInitWatch( received );
				// The flag is set after parsing, so StartWatch leaves its resend loop only once
				// the init data has been applied.
				isReceivedInitWatch = true;
				break;
			case SEND_PARAMETER.Watch:
				ReceivedWatch( received );
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// 1回目の接続の情報をセットする
		/// リークバトルかポカ勝ちか何回行っているか
		/// デッキ情報
		/// </summary>
		/// <param name="data">Data.</param>
		void ReceivedInitWatch( Dictionary<string, object> received )
		{
			object obj;

			// Each key is optional, and a missing key leaves the current value in place.
			if ( received.TryGetValue("leaveCount", out obj) )
			{
				_leaveCount = Convert.ToInt32( obj );
			}

			if ( received.TryGetValue("waitTime",out obj) )
			{
				_constWaitTime = Convert.ToInt32 ( obj );
			}

			if (received.TryGetValue("battleNum", out obj))
			{
				_roomConnectController.TotalBattleNum = Convert.ToInt32(obj);
				// TotalWatchBattleNum is taken only from the init reply, while later Watch replies
				// update TotalBattleNum alone.
				_roomConnectController.TotalWatchBattleNum = _roomConnectController.TotalBattleNum;
			}

			if(received.TryGetValue("ownerWin", out obj))
			{
				RoomBase.GetInstance().SetPlayerWinCount(Convert.ToInt32(obj));
			}

			if(received.TryGetValue("guestWin", out obj))
			{
				RoomBase.GetInstance().SetEnemyWinCount(Convert.ToInt32(obj));
			}

			object deckInfoObj;
			if ( received.TryGetValue("deckList", out deckInfoObj ) )
			{
				ReceiveInitWatchDeckList( deckInfoObj as Dictionary<string, object> );
			}

			object firstTurnObj;
			if ( received.TryGetValue( "turnSelect", out firstTurnObj ) )
			{
				// turnSelect is parsed and cast straight to RoomConnectController.FirstTurn.
				int firstTurn = int.Parse( firstTurnObj.ToString () );
				RoomBase.GetInstance().UpdateFirstTurnSetting( (RoomConnectController.FirstTurn)firstTurn );
			}
			// バトルの勝利数は現状MAXかストップ
			// 決着がついたポカ勝ちかの情報。
			if (received.ContainsKey("ownerWin"))
			{
				int battlePoint = int.Parse( received[ "ownerWin" ].ToString( ) );
				RoomBase.GetInstance().SetPlayerWinCount(Convert.ToInt32(battlePoint));
			}
			if (received.ContainsKey("guestWin"))
			{
				int battlePoint = int.Parse( received[ "guestWin" ].ToString( ) );
				RoomBase.GetInstance().SetEnemyWinCount(Convert.ToInt32(battlePoint));
			}
		}

		void ReceiveInitWatchDeckList( Dictionary< string, object > received )
		{
			// Deck lists are applied only by the owner controller. The other controller forwards
			// the data to OwnCtrl when OwnCtrl is the owner, and does nothing otherwise.
			RoomMultiDeckUI multiDeckRoom = RoomBase.GetInstance() as RoomMultiDeckUI;
			if ( Target.IsOwner == false )
			{
				var ctrl = _roomConnectController.OwnCtrl as PlayerControllerForWatching;
				if ( ctrl != null && ctrl.Target.IsOwner == true )
				{
					ctrl.ReceiveInitWatchDeckList( received );
				}
				return;
			}

			// 自身のプレイヤー情報
			List< DeckData > deckListOwner = RestoreInitWatchDeckList( received[ Target.ViewerId.ToString() ] as List< object > );

			// 相手のプレイヤー情報
			List< DeckData > deckListGuest = null;
			object guestObj;
			// The owner's list, keyed by its viewer id, must be present. The guest's list is
			// optional, and when it is missing the guest's deck list in the UI is left untouched.
			if ( received.TryGetValue( _roomConnectController.OppoCtrl.Target.ViewerId.ToString(), out guestObj ) )
			{
				deckListGuest = RestoreInitWatchDeckList( guestObj as List< object > );
			}

			multiDeckRoom.ReceiveDeckListOwnerForWatch( deckListOwner );
			if ( deckListGuest != null )
			{
				multiDeckRoom.ReceiveDeckListGuestForWatch( deckListGuest );
			}
		}

		/// <summary>
		/// 観戦用のデッキ一覧を復元する
		/// </summary>
		/// <param name="src">Source.</param>
		/// <returns></returns>
		public static List< DeckData > RestoreInitWatchDeckList( List< object > src )
		{
			// Rebuilds decks for display. Each entry needs classId, sleeveId and charaId, parsed
			// from their string form. No cards are included, so each DeckData carries only class,
			// sleeve and skin, with Format.Max.
			List< DeckData > deckList = new List< DeckData >();

			for ( int i = 0, max = src.Count; i < max; i++ )
			{
				var deckUserData = src[ i ] as Dictionary< string, object >;

				DeckData deckData = new DeckData( Format.Max, false );
				deckData.SetDeckClassID( int.Parse( deckUserData["classId"].ToString() ) );
				deckData.SetDeckSleeveID( long.Parse( deckUserData["sleeveId"].ToString() ) );
				deckData.SetSkinId( int.Parse( deckUserData["charaId"].ToString() ) );

				deckList.Add( deckData );
			}

			return deckList;
		}

		/// <summary>
		/// 観戦情報を受信した時の処理
		/// </summary>
		/// <param name="received"></param>
		void ReceivedWatch( Dictionary<string, object> received )
		{

			// When ParseWatchData returns -1 (no roomInfo entry for this player, or a release), it
			// still overwrites _currentState, and no case below matches.
			int state;
			ParseWatchData( received, out state );

			// InitializeでのReadyしたか
			int prevState = _currentState;
			_currentState = state;

            // -1は初期値
			switch(( STATE )state)
			{
			// Falling back to PREPARATION from another state cancels readiness. For example, 201
			// followed by 200 calls CancelReady, while -1 followed by 200 on the first reply does
			// not.
			case STATE.PREPARATION:
				if ( prevState != _currentState && prevState != (int)STATE.INIT)
				{
					Target.CancelReady();
				}
				break;
			case STATE.READY:
				// READY and LOAD call Ready only on the transition, so repeated replies with the
				// same state do not repeat it.
				if( prevState != _currentState )
				{
					Target.Ready();
				}
				break;
			case STATE.LOAD:
				if( prevState != _currentState )
				{
					Target.Ready();
				}
				break;
			case STATE.LOADEND:
			case STATE.BATTLE:
				// From LOADEND onward, Ready is called on every reply. The battle path waits until
				// isExistBattle confirms that a uinfoList was applied.
				Target.Ready();
				if ( isExistBattle )
				{
					Target.ReadyRoom();

					// 30秒でタイマーが切れるように
					if ( Target.IsOwner == true && _timeOutCoroutine == null )
					{
						StartTimeOut ( LOADING_TIMER );
					}

					var oppoCtrl = _roomConnectController.OppoCtrl as PlayerControllerForWatching;
					var ownCtrl = _roomConnectController.OwnCtrl as PlayerControllerForWatching;

					// Battle start needs both controllers at BATTLE, and either controller can see
					// that condition.
					if ( ownCtrl.GetCurrentState() == ( int )PlayerControllerForWatching.STATE.BATTLE &&
					     oppoCtrl.GetCurrentState() == ( int )PlayerControllerForWatching.STATE.BATTLE )
					{
						// Room dispatch stops for this controller, and only the owner goes on to
						// watch for battle creation.
						_roomConnectController.NetworkAgent.OnReceivedEvent -= OnReceived;

						// BattleMgrを設定する
						// 親のみBattleを作るかどうかを監視する
						if ( Target.IsOwner == true )
						{
							_roomConnectController.NetworkAgent.StartCoroutine( WaitTillBattleCreate ( ) );
						}
					}
				}
				break;
			}
		}

        /// <summary>
        /// サーバー上でのカウントダウンを開始
        /// OwnerのみがStartTimeOutを呼ぶ
        /// Watch＝サーバー上での時間管理も行う。カウントダウン後にサーバー上に残っていたらminLogを送って落ちるように。
        /// </summary>
        /// <param name="timer"></param>
		void StartTimeOut( int timer )
		{
			// Restarting replaces any running loading timer instead of stacking a second one.
			StopTimeOut();
			_timeOutCoroutine = _roomConnectController.NetworkAgent.StartCoroutine( StartTimeOutCorutine( timer ) );
		}
		void StopTimeOut()
		{
			if ( _timeOutCoroutine != null )
			{
				_roomConnectController.NetworkAgent.StopCoroutine( _timeOutCoroutine );
				_timeOutCoroutine = null;
			}
		}

		void StartResultTimeOut( int timer )
		{
			StopResultTimeOut();
			// Same pattern for the result timeout, which is tracked in its own field.
			_timeOutResultCoroutine = _roomConnectController.NetworkAgent.StartCoroutine( StartTimeOutCorutine( timer ) );
		}
		void StopResultTimeOut()
		{
			if ( _timeOutResultCoroutine != null )
			{
				_roomConnectController.NetworkAgent.StopCoroutine( _timeOutResultCoroutine );
				_timeOutResultCoroutine = null;
			}
		}

		IEnumerator StartTimeOutCorutine( int timer )
		{
			// Counts down in seconds from GetTimeSpanSecond, checked every frame. For example, a
			// timer of 30 expires once 30 seconds have passed since the start.
			DateTime nowTimer = TimeUtil.GetAbsoluteTime();
			long oldTimer = nowTimer.Ticks;
			while ( timer - NetworkUtility.GetTimeSpanSecond( oldTimer ) > 0 )
			{
				yield return null;
			}

			// StopTimeOut runs even for a result timeout. The network agent is then destroyed,
			// which stops further sending.
			StopTimeOut();

			// watchの送信を止める。
			ToolboxGame.DestroyNetworkAgent();

			// 時間内に結果を受け取ってなかったら、戦闘終了させる。
			// タイムアウト＝強制終了にする。
			if ( _timeOutResultCoroutine == null )
			{
				// A null _timeOutResultCoroutine means this was the loading timeout, which ends
				// with the retry dialog. A result timeout instead goes to MyPage when both players
				// had reached BATTLE, and to Room otherwise.
				ShowErrorDialog();
			}else{
				Action endAction = () =>
				{
					UIManager.ChangeViewSceneParam changeParameter = new UIManager.ChangeViewSceneParam();
					changeParameter.OnChange = delegate()
					{
						UIManager.GetInstance().CloseInSceneLoadingBattle();
					};

					var oppoCtrl = _roomConnectController.OppoCtrl as PlayerControllerForWatching;
					var ownCtrl = _roomConnectController.OwnCtrl as PlayerControllerForWatching;
					if ( ownCtrl.GetCurrentState() >= ( int )STATE.BATTLE &&
						 oppoCtrl.GetCurrentState() >= ( int )STATE.BATTLE )
					{
						UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.MyPage , changeParameter);
					}
					else
					{
						UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Room , changeParameter);            
					}
				};

				// 戦闘用シーンを開いている場合は強制終了
				if ( GameMgr.GetIns().GetBattleCtrl() != null )
				{
					// A battle controller that exists is ended through BattleEndCoroutin before
					// the scene change.
					UIManager.GetInstance().StartCoroutine(
						BattleEndCoroutin( endAction ) );
				}
				else
				{
					UIManager.GetInstance().CloseInSceneLoadingBattle();
					endAction.Invoke();
				}
			}
		}

		void ShowErrorDialog()
		{
			// 通信エラー
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose( false );
			// Small confirm dialog with only an OK button, which runs ReturnScene. Fade-tap
			// dismissal is turned off.
			dialog.SetSize( DialogBase.Size.S );
			dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
			dialog.SetFadeButtonEnabled( false );
			dialog.SetPanelDepth( (int)UIDepth.MESSAGE_BOX_MESSAGE_POP );
			dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

			dialog.SetTitleLabel( Data.SystemText.Get( "Common_0021" ) ); // 確認
			dialog.SetText( Data.SystemText.Get( "RoomBattle_0049" ) ); // 「最初からやり直してください。」タイムアウトした場合
			EventDelegate ev = new EventDelegate( ReturnScene );
			dialog.SetButtonDelegate( ev, null, null, null );
		}

		void ReturnScene()
		{
			// Clears all views, ends a battle if one exists, then returns to MyPage through
			// ChangeScene.
			UIManager.GetInstance().OffViewAll();

			// 戦闘用シーンを開いている場合は強制終了
			if ( GameMgr.GetIns().GetBattleCtrl() != null )
			{
				UIManager.GetInstance().StartCoroutine(
					BattleEndCoroutin( ChangeScene ) );
			}
			else
			{
				// マッチング用のLoadingを消す
				UIManager.GetInstance().CloseInSceneLoadingMatching();

				ChangeScene();					
			}
		}

		void ChangeScene()
		{
			UIManager.ChangeViewSceneParam viewSceneParam = new UIManager.ChangeViewSceneParam();
			// Convention rooms return to the arena menu index. Other rooms use the battle index
			// and reopen room match once the view change finishes.
			viewSceneParam.MyPageMenuIndex = _roomConnectController.IsConvention ? MyPageMenu.ARENA_INDEX : MyPageMenu.BATTLE_INDEX;
			viewSceneParam.IsCutCardMotion = true;
			viewSceneParam.OnFinishChangeView = delegate()
			{
				// マッチング用のLoadingを消す
				UIManager.GetInstance().CloseInSceneLoadingMatching();
				UIManager.GetInstance().CloseInSceneLoadingBattle();

				if ( _roomConnectController.IsConvention == false )
				{
					MyPageMenu.Instance.GoToRoomMatch();
				}
			};
			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.MyPage, viewSceneParam );
		}

		IEnumerator BattleEndCoroutin( System.Action callback )
		{
			// Waits one frame, then until the battle load reports isLoadEnd. The callback runs
			// only after BattleEnd completes.
			yield return null;
			SBattleLoad battleLoad = BattleMgrBase.GetIns().SBattleLoad;
			while ( !battleLoad.isLoadEnd )
			{
				yield return null;
			}
			
			yield return GameMgr.GetIns().GetBattleCtrl().BattleEnd( null );
			callback();
		}

		/// <summary>
		/// バトルの生成を待ってから観戦を開始する
		/// </summary>
		/// <returns></returns>
		IEnumerator WaitTillBattleCreate()
		{
			// ロード画面が出るまで待つ
			while ( ( BattleMgrBase.GetIns() == null ) ||
					( BattleMgrBase.GetIns().SBattleLoad == null || BattleMgrBase.GetIns().SBattleLoad.isLoadEnd == false ) )
			{
				// Waits for BattleMgrBase to exist and for its SBattleLoad to finish loading.
				yield return null;
			}
			
			// ルームからバトルが始まることを通知する
			RoomDoWatchTaskBase task = null;
			// Tells the server that the battle is starting, through the convention or open-room
			// do-watch API.
			if ( _roomConnectController.IsConvention == true )
			{
				var task2 = new ConventionRoomDoWatchTask();
				task2.SetParameter( _roomConnectController.RoomID, _roomConnectController.ConventionInfo.Id );
				task = task2;
			}
			else
			{
				var task2 = new OpenRoomDoWatchTask();
				task2.SetParameter( _roomConnectController.RoomID );
				task = task2;
			}

			//-Room-
			// Dowatch処理の成否に関わらずWatch送信を始める
			bool recceiveDoWatchAPIResult = false;
			System.Action onSucceesDoWatchAPI = () =>
			{
				recceiveDoWatchAPIResult = true;
			};
			ConnectAPI( task, onSucceesDoWatchAPI );

			while ( recceiveDoWatchAPIResult == false )
			{
				yield return null;
			}
			// Reached only after the do-watch success callback. The loading timer stops and the
			// battle is started.
			StopTimeOut ();

			//ここで初めてBattleの開始を行う
			Target.StartBattle();

			// watch送信開始をBattleManagerが開始したかを知る
			// The battle opens as soon as its scene has loaded, which may be before this: the watch then starts at once.
			Action<bool> onStartOpening = delegate ( bool flag )
			{
				// 管理者はウォッチのエミット送信が速い
				_watchEmitInterval = GameMgr.GetIns().HasAuthAdmin ? ADMIN_WATCH_INTERVAL : WATCH_INTERVAL;

				// The handler takes over battle messages. Subscribing it and then setting
				// _isBattleWatchStart switches StartWatch to wSeq acknowledgements.
				_networkBattleMgr = BattleMgrBase.GetIns() as NetworkWatchBattleMgr;
				_watchDataHandler = new WatchDataHandler( _networkBattleMgr, _roomConnectController, _constWaitTime );

				_roomConnectController.NetworkAgent.OnReceivedEvent += _watchDataHandler.OnBattleReceived;

                _isBattleWatchStart = true;
			};
			// A non-null current phase means the opening has already begun, so the callback runs
			// at once with IsFirst. Otherwise it is attached to OnStartOpening.
			if ( BattleMgrBase.GetIns().GetCurrentPhase() != null )
			{
				onStartOpening( BattleMgrBase.GetIns().IsFirst );
			}
			else
			{
				BattleMgrBase.GetIns().OnStartOpening += onStartOpening;
			}
		}

		int DecideFirstUser( int id )
		{
			// 先攻ユーザーのIDがどちらのユーザーのIDなのかを判定するための関数
			// 0：自分  1：相手
			if ( id == _roomConnectController.OwnCtrl.Target.ViewerId ) 
			{
				return 0;
			} 
			else
			{
				return 1;
			}
		}

		bool isOwner( int id )
		{
			// True only for the own player's viewer id.
			if( id == _roomConnectController.OwnCtrl.Target.ViewerId)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
			
		/// <summary>
		/// 毎回の観戦時にサーバーから貰う情報
		/// ※直接タイマーが触ることはできないのでstateを更新する
		/// </summary>
		/// <param name="received">Received.</param>
		void ParseWatchData( Dictionary<string, object> received, out int state )
		{
			// The default -1 remains when no roomInfo entry matches Target.ViewerId.
			state = -1;
			// Any Watch reply counts as contact and clears the self-timeout counter.
			_roomTimeOutCounter = 0f;

			object obj;
			if ( received.TryGetValue("leaveCount", out obj) )
			{
				int leaveCount = Convert.ToInt32( obj );
				// A changed leaveCount means a player left. This player exits, and sequence
				// numbers restart (on the owner through resetSeq). Two Pick state clears, wins
				// reset, and a guest slot also loses its user info.
				if ( _leaveCount != leaveCount )
				{
					Target.ExitRoom();
					SeqenceNo = 0;
					(_roomConnectController.OwnCtrl as PlayerControllerForWatching).resetSeq = true;
					// ツーピック情報リセット
					if (_roomConnectController.IsTwoPick)
					{
						TwoPickReset ();
					}

					if ( Target.IsOwner == true )
					{
						// WinReset
						RoomBase.GetInstance().SetPlayerWinCount(0);
					}else{
						SetupUserInfo ( null, Target );
						RoomBase.GetInstance().SetEnemyWinCount(0);
					}

					_leaveCount = leaveCount;
				}
			}

			// release is handled only by the guest controller. It clears every OnReceivedEvent
			// subscriber, fires OnCloseRoom and returns with state -1.
			if ( Target.IsOwner == false )
			{
				if ( received.TryGetValue("release", out obj) )
				{
					_roomConnectController.NetworkAgent.OnReceivedEvent = null;
					Target.OnCloseRoom.Call();
					return;
				}
			}

			// busine_information経由で通知していないため直接情報を取る
			if ( Target.IsOwner == false )
			{
				// A new guest's profile arrives in userInfo, and every listed key must be present.
				// An isOfficial value of 1 maps to true, then the guest enters the room.
				if ( received.TryGetValue("userInfo",out obj) )
				{
					var userInfo = obj as Dictionary<string, object>;
					if ( userInfo != null )
					{
						RoomBattleWatchTaskBase.UserInfo userInfoTemp = new RoomBattleWatchTaskBase.UserInfo();
						userInfoTemp.viewerId = Convert.ToInt32(userInfo["viewerId"]);
						userInfoTemp.countryCode = userInfo["country_code"].ToString();
						userInfoTemp.userName = userInfo["userName"].ToString();
						userInfoTemp.rank = Convert.ToInt32(userInfo["rank"]);
						userInfoTemp.battlePoint = Convert.ToInt32(userInfo["battlePoint"]);
						userInfoTemp.emblemId = Convert.ToInt32(userInfo["emblemId"]);
						userInfoTemp.degreeId = Convert.ToInt32(userInfo["degreeId"]);
						userInfoTemp.IsOfficialUser = (Convert.ToInt32(userInfo["isOfficial"]) == 1);

						SetupUserInfo( userInfoTemp, Target );

						Target.EnterRoom();
					}
				}
			}

			if ( received.TryGetValue( "roomInfo", out obj ) )
			{
				var roomInfo = obj as Dictionary<string,object>;

				if ( roomInfo != null )
				{
					// StartとEstablish＋ReadyはLoadでOKを出していればLoadになる
					foreach ( string pair in roomInfo.Keys )
					{
						// roomInfo maps viewer-id strings to state numbers. For example,
						// {"111":201,"222":200} gives 201 to the controller whose Target.ViewerId
						// is 111.
						int viewerId = Convert.ToInt32( pair );
						if(Target.ViewerId == viewerId)
						{
							state = Convert.ToInt32( roomInfo[pair] );
						}
					}
				}
			}

			if (received.TryGetValue("battleNum", out obj))
			{
				_roomConnectController.TotalBattleNum = Convert.ToInt32(obj);
			}

			// 先行後攻を決める
			if ( Target.IsOwner == true )
			{
				// firstTurn holds a viewer id. DecideFirstUser stores 0 when it is the own player
				// and 1 otherwise.
				if ( received.TryGetValue("firstTurn", out obj) )
				{
					var id = Convert.ToInt32( obj );
					GameMgr.GetIns().GetNetworkUserInfoData().TurnState = DecideFirstUser( id );
				}
			}
			
			// バトル開始時に始まるメッセージを追加する
			if ( state >= ( int )STATE.LOAD )
			{
				// Battle setup data is read only when this player's state is LOAD (202) or later.
				if ( received.TryGetValue( "uinfoList", out obj ) )
				{
					List<object> data = obj as List<object>;
					if ( data != null )
					{
						_receivedBattleInfo = true;

						// Finds a player's uinfoList entry by viewerId and fills its missing
						// fields from the reply and from the Player. It returns null when no entry
						// matches.
						System.Func<Player, Dictionary<string,object>> func = ( Player player ) => 
						{
							var match = data.Find ( ( object entry ) =>
							{
								var meta = entry as Dictionary<string, object> ;
								return ( int.Parse ( meta [ "viewerId" ].ToString() ) == player.ViewerId);
							} ) as Dictionary<string, object>;

							if ( match == null )
							{
								return null;
							}

							// フィールドとシードが無ければ受信データから補う
							object fieldId;
							if ( received.TryGetValue( "fieldId", out fieldId ) && !match.ContainsKey( "fieldId" ) )
							{
								// With the simple-stage preference set, the field becomes
								// SIMPLE_STAGE_FIELD_ID. This applies only when the entry lacks
								// its own fieldId and the reply carries one.
								if ( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.SIMPLE_STAGE ) )
								{
									fieldId = SIMPLE_STAGE_FIELD_ID;
								}
								match.Add( "fieldId", fieldId );
							}

							object seed;
							if ( received.TryGetValue( "seed", out seed ) && !match.ContainsKey( "seed" ) )
							{
								match.Add( "seed", seed );
							}

							// 足りないユーザー情報はプレイヤー情報で補う
							if ( !match.ContainsKey( "rank" ) )
							{
								match.Add( "rank", player.Rank );
							}
							if ( !match.ContainsKey( "degreeId" ) )
							{
								match.Add( "degreeId", player.Degree );
							}
							if ( !match.ContainsKey( "emblemId" ) )
							{
								match.Add( "emblemId", player.Emblem );
							}
							if ( !match.ContainsKey( "country_code" ) )
							{
								match.Add( "country_code", player.Country );
							}
							if ( !match.ContainsKey( "userName" ) )
							{
								match.Add( "userName", player.Name );
							}
							if ( !match.ContainsKey( "isOfficial" ) )
							{
								match.Add( "isOfficial", player.IsOfficialUser );
							}

							return match;
						};
					
						// SettingSelfInfo receives the own entry even when it is null. The
						// opponent entry is applied only when it is found.
						var selfInfo = func ( _roomConnectController.OwnCtrl.Target );
						GameMgr.GetIns().SettingSelfInfo( selfInfo, true );
					
						var oppoInfo = func ( _roomConnectController.OppoCtrl.Target );
						if ( oppoInfo != null )
						{
							GameMgr.GetIns().SettingOpponentInfo( oppoInfo, true );
						}

						// Both decks, under the keys of the match's data, the own side's as its own.
						object deck;
						if ( received.TryGetValue( "selfDeck", out deck ) )
						{
							GameMgr.GetIns().SettingSelfDeck( deck as List<object> );
						}
						if ( received.TryGetValue( "oppoDeckList", out deck ) )
						{
							GameMgr.GetIns().GetNetworkUserInfoData().SetOppoDeck( deck as List<object> );
						}

						Data.RoomTwoPickBeforeBattleInfo.SelfInfoClasIdCopyTwoPickDraftData();

						// Marks battle data as applied, which lets ReceivedWatch start the battle.
						isExistBattle = true;
					}
				}
			}

			// 会話機能追加したため
			// メッセージを配列で受け取る
			if ( received.TryGetValue( "playlist_room", out obj ) )
			{
				var data = obj as List<object>;
				// 各プレイヤーの情報が入り乱れているから一つ受け取る
				// state情報のためにはstateを取らないとバトルが開始できない
				for ( int i = 0; i < data.Count; i++ )
				{
					// Entries are taken in order, so SeqenceNo ends as the last entry's seq,
					// including entries skipped below.
					var getData = data[ i ] as Dictionary<string, object>;
					SeqenceNo = int.Parse( getData[ "seq" ].ToString() );

					string uriType = getData[ "uri" ].ToString();
					bool isRecieve = false;
					// For Leave and Kick, the owner accepts entries for either player's vid
					// through isRecieve, while the guest skips them entirely.
					if ( uriType == KEY_LEAVE || uriType == KEY_KICK )
					{
						if ( Target.IsOwner == true )
						{
							int vid = int.Parse( getData[ "vid" ].ToString() );
							isRecieve = ( vid == _roomConnectController.OwnCtrl.Target.ViewerId ||
										vid == _roomConnectController.OppoCtrl.Target.ViewerId );
						}
						else
						{
							// 観戦ではvidチェックを行わない
							continue;
						}
					}

					// 2Pick用
					if ( Target.IsOwner == true &&
						 _roomConnectController.IsTwoPick == true &&
						 int.Parse( getData[ "vid" ].ToString() ) == Target.ViewerId )
					{
						// Two Pick draft messages are handled only by the owner, and only for
						// entries whose vid is its own.
						switch ( getData[ "uri" ].ToString() )
						{
						// カード選択のための候補者カード受け取り
						case "SelectClass":
							// Stores the chosen class and character, then the candidate pairs for
							// the turn.
							var classInf = getData[ "class_info" ] as Dictionary< string, object >;
							TwoPickData.SelectedClassId = int.Parse( classInf[ "selected_class_id" ].ToString() );
							TwoPickData.SelectedCharacterId = int.Parse( classInf[ "selected_chara_id" ].ToString() );
							TwoPickCandidateCardSet( getData );
							break;

						// カード選択終了後の完全デッキの保存情報
						case "DeckNotify":
							Receive2PickDeckInfo( getData[ Deck.TWOPICK_EMIT_PARAMETER.deck_info.ToString() ] as Dictionary< string, object > );
							break;

							// ドラフトでの候補者カード受け取り
						case "BeginCreateDeck":
							// BeginCreateDeck gives three candidate classes and three characters
							// and clears draft progress.
							var classIds = getData[ "candidate_class_ids" ] as Dictionary< string, object >;
							TwoPickData.CandidateClassIds = new int[] { int.Parse( classIds[ "class_id_1" ].ToString() ),
																	int.Parse( classIds[ "class_id_2" ].ToString() ),
																	int.Parse( classIds[ "class_id_3" ].ToString() ) };
							TwoPickData.CandidateCharacterIds = new int[] { int.Parse( classIds[ "chara_id_1" ].ToString() ),
																		int.Parse( classIds[ "chara_id_2" ].ToString() ),
																		int.Parse( classIds[ "chara_id_3" ].ToString() ) };
							TwoPickData.IsBeginDeckStart = true;

							TwoPickDeckReset();

							// 会話機能追加したため
							// 統一化したいデッキ作成中のデッキ数設定を行う
							if ( !Target.IsOwner )
							{
                                SetNotifyDeckCreateNumber( 0 );
							}
							break;

						case "SelectCardSet":
							// ツーピックカードの選択情報
							TwoPickCandidateCardSet( getData );
							Receive2PickSelectCardInfo( getData[ Deck.TWOPICK_EMIT_PARAMETER.deck_info.ToString() ] as Dictionary< string, object > );
							ParseTwoPickSelectCard ( getData );
							break;

						default:
							break;
						}
					}

					// Handles entries for this player, plus Leave or Kick entries that the owner
					// accepted above.
					if ( int.Parse( getData[ "vid" ].ToString() ) == Target.ViewerId || isRecieve == true )
					{

						// Leave＋Battleは起こらない可能性がある。
						switch((PlayerController.ROOM_URI)Enum.Parse(typeof(PlayerController.ROOM_URI), getData [ "uri" ].ToString())){
						// The uri must name a PlayerController.ROOM_URI member, since Enum.Parse
						// throws otherwise.
						case ROOM_URI.SelectCardSet:
							// 会話機能追加したため
							// 統一化したいデッキ作成中のデッキ数設定を行う
							if (getData.ContainsKey ("deckNumber"))
							{
								if ( !Target.IsOwner )
								{
                                    SetNotifyDeckCreateNumber (int.Parse(getData["deckNumber"].ToString()));
								}
							}
							if ( getData.ContainsKey ( "isFinish" ) )
							{
								SelectDeckClose();
							}
							break;

						case ROOM_URI.ChatStamp:
							var chatStamp = getData[ "chatStamp" ] as Dictionary< string, object >;
                            // 会話機能追加
                            // 最後に使ったエモートを記録して表示する
                            int emoteId = int.Parse( chatStamp[ EMOTE_ID_KEY ].ToString() );
                            
                            Target.LastEmoteId = emoteId;
                            Emote( emoteId );
							break;

						// Kick and Leave clear Two Pick data and return from ParseWatchData, so
						// later entries in the same reply are not processed.
						case ROOM_URI.Kick:
						case ROOM_URI.Leave:
							// 観戦ではkick＋leaveの時のみメッセージを受ける
							TwoPickReset();
							return;

						// The notify keys are tested in order, and only the first one present is
						// applied.
						case ROOM_URI.RoomNotify:
							var notify = getData[ "notify" ] as Dictionary< string, object >;
							if ( notify.ContainsKey( "deckNumber" ) )
							{
								if ( !Target.IsOwner )
								{
									NotifyDeckCreateNumber(getData );
								}
							}
							else if ( notify.ContainsKey( "retry_deck_create" ) )
							{
								if ( Target.IsOwner == true )
								{
									TwoPickData.IsRetryDeckCreate = true;
									TwoPickDeckReset();
								}
							}
							else if ( notify.ContainsKey( "draftDeckReset" ) )
							{
								_roomConnectController.OppoCtrl.Target.OnTwoPickDeckReset.Call();
							}
							else if ( notify.ContainsKey( "Wins" ) )
							{
								// Wins goes to the player count or the enemy count, depending on
								// which controller holds it.
								int battlePoint = int.Parse( notify[ "Wins" ].ToString() );
								if ( RoomBase.GetInstance() != null )
								{
									if ( Target.IsOwner == true )
									{
										RoomBase.GetInstance().SetPlayerWinCount(battlePoint);
									}else{
										RoomBase.GetInstance().SetEnemyWinCount(Convert.ToInt32(battlePoint));
									}
								}
							}
							break;

						case ROOM_URI.DeckSelect:
						case ROOM_URI.BeginCreateDeck:
							SelectDeckOpen();
							break;

						case ROOM_URI.DeckConfirm:
							SelectDeckClose();
							break;

						// Every DeckEntry in the whole playlist is applied here, not only the
						// current entry.
						case ROOM_URI.DeckEntry:
							{
								var getDataList = received[ "playlist_room" ] as List< object >;

								foreach ( var getDataTemp in getDataList )
								{
									var getData2 = getDataTemp as Dictionary< string, object >;
									if ( getData2[ "uri" ].ToString() != Data.EMIT_URI_ROOM.DeckEntry.ToString() )
									{
										continue;
									}

									ReceiveInitWatchDeckList( getData2[ "deckList" ] as Dictionary< string, object > );
								}
							}
							break;

						// Rematch resets the UI. On the guest side it also fires the owner's
						// rematch decision.
						case ROOM_URI.Rematch:
							// UIをリセットする
							Target.OnMultiDeckRematch.Call();

							if ( !Target.IsOwner )
							{
								_roomConnectController.OwnCtrl.Target.OnMultiDeckRematchDecide.Invoke();
							}
							break;

						case ROOM_URI.TurnSelect:
							int turnSelect = int.Parse( getData[ "turnSelect" ].ToString() );
							ChangeFirstTurnSetting( turnSelect );
							break;

						case ROOM_URI.DeckNotify:
							if ( getData.ContainsKey( Deck.TWOPICK_EMIT_PARAMETER.deck_info.ToString() ) )
							{
								var deckInfo = getData[ Deck.TWOPICK_EMIT_PARAMETER.deck_info.ToString() ] as Dictionary< string, object >;
								ReceiveDraftDeckCreate( deckInfo );
							}
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Out-of-range turns, including any turn before the first pick is recorded, return LEFT.
		/// </summary>
		public TwoPickCardSelectBase.PICK_SIDE GetTwoPickSelectSide( int pickTurn )
		{
			if ( pickTurn < 0 || pickTurn >= _selectPickSide.Count )
			{
				return TwoPickCardSelectBase.PICK_SIDE.LEFT;
			}

			return _selectPickSide[ pickTurn ];
		}

		/// <summary>
		///	２ピックのカード選択情報を解析する
		/// </summary>
		/// <param name="getData"></param>
		private void ParseTwoPickSelectCard( Dictionary< string, object > getData )
		{
			TwoPickCandidateCardSet( getData );

			Receive2PickSelectCardInfo( getData[ Deck.TWOPICK_EMIT_PARAMETER.deck_info.ToString() ] as Dictionary< string, object > );

			// Removes each card of _saveTwoPickDeck once from the new deck, which leaves the newly
			// added cards. For example, 4 saved cards and a 6-card deck leave 2 cards, and
			// resetTurn is 4 / 2 = 2.
			List< int > resetCardIds = new List< int >( TwoPickData.Deck.cardIds );

			int resetTurn = _saveTwoPickDeck.Count / 2;	// 2枚ずつリセットするのでターン

			for ( int i = 0; i < _saveTwoPickDeck.Count; i++ )
			{
				int sameIndex = resetCardIds.IndexOf( _saveTwoPickDeck[ i ] );
				resetCardIds.RemoveAt( sameIndex );
			}

			TwoPickChoice selectChoice = new TwoPickChoice();
			// Exactly two new cards form the choice. A count of 0 or 30 returns before any side is
			// recorded or the baseline is updated.
			if ( resetCardIds.Count == 2 )
			{
				selectChoice = new TwoPickChoice( resetCardIds );
			}
			else if ( resetCardIds.Count == 0 || resetCardIds.Count == 30 )
			{
				// ２つともSelectedにしている時は到達する可能性あり
				// 選択カードをWatcherだけ更新する時は + ２枚で、それ以外は変化なしです
				return;
			}
			else
			{
				// Any other count is logged, and the method goes on with the default choice of (0,
				// 0).
				UnityEngine.Debug.LogError( "未知の通信。2Pickで１度に選択されたカード数が２枚じゃありません(" + resetCardIds.Count + "枚"  );
			}

			// リセット用のカード情報で左が選ばれているか右が選ばれているかを取る
			// 先行はindex０、後攻は１　なので選択情報が入っている場所を調べる
			int selectIndex = 0;
			// LEFT when both cards of candidate pair [resetTurn, 0] are in the choice, RIGHT
			// otherwise.
			if ( selectChoice.IsExistCardNo( TwoPickData.CandidateCardIds[ resetTurn, selectIndex ][ 0 ] ) &&
				 selectChoice.IsExistCardNo( TwoPickData.CandidateCardIds[ resetTurn, selectIndex ][ 1 ] ) )
			{
				_selectPickSide.Add( TwoPickCardSelectBase.PICK_SIDE.LEFT );
			}
			else
			{
				// 受け取った情報が正しくないと落ちる可能性はある。
				_selectPickSide.Add( TwoPickCardSelectBase.PICK_SIDE.RIGHT );
			}
			// The current deck becomes the baseline for the next diff.
			_saveTwoPickDeck = new List< int >( TwoPickData.Deck.cardIds );

			TwoPickData.IsSendCardPick = true;

			// 会話機能追加したため
			// 統一化したいデッキ作成中のデッキ数設定を行う
			if( getData.ContainsKey( "deckNumber" ) )
			{
				if ( !Target.IsOwner )
				{
                    SetNotifyDeckCreateNumber( int.Parse( getData["deckNumber"].ToString() ) );
				}
			}
			if ( getData.ContainsKey( "isFinish" ) )
			{
				SelectDeckClose();
			}
		}

		/// <summary>
		/// ２ピック用の選択したカードとかの情報
		/// </summary>
		/// <param name="deckInfo"></param>
		private void Receive2PickSelectCardInfo( Dictionary< string, object > deckInfo )
		{
			// 選んだクラスの情報
			TwoPickData.Deck = new Deck();
			// Replaces TwoPickData.Deck as a whole. The class, skin and card list keys must all be
			// present.
			TwoPickData.Deck.classId = int.Parse( deckInfo[ Deck.TWOPICK_EMIT_PARAMETER.classId.ToString() ].ToString() );
			TwoPickData.Deck.skinId = int.Parse( deckInfo[ Deck.TWOPICK_EMIT_PARAMETER.skinId.ToString() ].ToString() );

			// カードデータ
			var objs = deckInfo[ Deck.TWOPICK_EMIT_PARAMETER.cardIds.ToString() ] as List< object >;
			var cardIds = objs.ToArray();
			TwoPickData.Deck.cardIds = new int[ cardIds.Length ];
			for ( int i = 0; i < cardIds.Length; i++ )
			{
				TwoPickData.Deck.cardIds[ i ] = int.Parse( cardIds[ i ].ToString() );
			}

			SelectDeckClose();
		}

		/// <summary>
		/// ２ピック用の選択したカードとかの情報
		/// </summary>
		/// <param name="deckInfo"></param>
		private void Receive2PickDeckInfo( Dictionary< string, object > deckInfo )
		{
			List< int > classIds = null;
			List< int > skinIds = null;
			List< int >[] tempCardIdList = null;
			Convert2PickDeckData( deckInfo, out classIds, out skinIds, out tempCardIdList );

			// Each pass replaces TwoPickData.Deck, so when there are several classes only the last
			// one remains.
			for ( int i = 0; i < classIds.Count; i++ )
			{
				TwoPickData.Deck = new Deck();
				TwoPickData.Deck.classId = classIds[ i ];
				TwoPickData.Deck.skinId = skinIds[ i ];
				TwoPickData.IsReceiveDeck = true;

				TwoPickData.Deck.cardIds = new int[ tempCardIdList[ i ].Count ];
				for ( int j = 0; j < tempCardIdList[ i ].Count; j++ )
				{
					TwoPickData.Deck.cardIds[ j ] = int.Parse( tempCardIdList[ i ][ j ].ToString() );
				}
			}
			SelectDeckClose();
		}

		/// <summary>
		/// ドラフトのデッキ情報
		/// </summary>
		/// <param name="draftDeck"></param>
		private void ReceiveDraftDeckCreate( Dictionary< string, object > draftDeck )
		{
			List< int > classIds = null;
			List< int > skinIds = null;
			List< int >[] tempCardIdList = null;
			Convert2PickDeckData( draftDeck, out classIds, out skinIds, out tempCardIdList );

			// Index 0 is stored in DataMgr and sent to the opponent controller's DraftDeck. Index
			// 1 goes to the own controller. Any further index is ignored.
			for ( int i = 0; i < classIds.Count; i++ )
			{
				List< int > cardIdList = new List< int >();
				for ( int j = 0; j < tempCardIdList[ i ].Count; j++ )
				{
					object temp = tempCardIdList[ i ][ j ];
					int cardId = int.Parse( temp.ToString() );
					cardIdList.Add( cardId );
				}

				// デッキデータを作る
                var deckData = new DeckData( Format.Max, false );
                deckData.SetDeckClassID( classIds[i] );
                deckData.SetSkinId( skinIds[i] );
                deckData.SetCardIdList( cardIdList );

                // Playerに送信
				if ( i == 0 )
				{
					// ownCtrlがUpdataのタイミングで作成されるのでその時点で呼ばれている事にする。
					GameMgr.GetIns().GetDataMgr()._roomTwoPickDeckData = deckData;
					_roomConnectController.OppoCtrl.Target.DraftDeck.Call( deckData );
				}
				else if ( i == 1 )
				{
					_roomConnectController.OwnCtrl.Target.DraftDeck.Call( deckData );
                }
			}
		}

		/// <summary>
		/// A missing classId or skinId key gives an empty list, and a missing cardIds key leaves
		/// tempCardIdList null. cardIds is a list of lists, one per deck.
		/// </summary>
		private void Convert2PickDeckData( Dictionary< string, object > draftDeck,
			out List< int > classId, out List< int > skinId, out List< int >[] tempCardIdList )
		{
			// ClassID
			classId = new List< int >();
			if ( draftDeck.ContainsKey( Deck.TWOPICK_EMIT_PARAMETER.classId.ToString() ) )
			{
				var classIds = draftDeck[ Deck.TWOPICK_EMIT_PARAMETER.classId.ToString() ] as List< object >;
				foreach ( var temp in classIds )
				{
					classId.Add( int.Parse( temp.ToString() ) );
				}
			}

			// SkinID
			skinId = new List< int >();
			if ( draftDeck.ContainsKey( Deck.TWOPICK_EMIT_PARAMETER.skinId.ToString() ) )
			{
				var skinIds = draftDeck[ Deck.TWOPICK_EMIT_PARAMETER.skinId.ToString() ] as List< object >;
				foreach ( var temp in skinIds )
				{
					skinId.Add( int.Parse( temp.ToString() ) );
				}
			}

			// DeckData
			tempCardIdList = null;
			if ( draftDeck.ContainsKey( Deck.TWOPICK_EMIT_PARAMETER.cardIds.ToString() ) )
			{
				var cardIds = draftDeck[ Deck.TWOPICK_EMIT_PARAMETER.cardIds.ToString() ] as List< object >;

                tempCardIdList = new List<int>[cardIds.Count];
                for (int i = 0; i < cardIds.Count; i++)
                {
                    var tempCardId = new List<int>();
                    foreach (var temp in cardIds[i] as List<object>)
                    {
                        tempCardId.Add(int.Parse(temp.ToString()));
                    }
                    tempCardIdList[i] = tempCardId;
                }
			}
		}

		/// <summary>
		/// 現在どんなカードが選べるのか配布しちゃう
		/// </summary>
		/// <param name="inGetData"></param>
		protected void TwoPickCandidateCardSet( Dictionary< string, object > inGetData )
		{
			// Fills the candidate pairs for one draft turn in a grid of 15 turns by 2 pairs,
			// created on first use. The server's turn is one-based, so turn 3 goes to row 2.
			var cardList = inGetData[ "candidate_card_list" ] as List< object >;
			if ( TwoPickData.CandidateCardIds == null )
			{
				TwoPickData.CandidateCardIds = new List< int >[ 15, 2 ];
			}

			var turnValue = cardList[ 0 ] as Dictionary< string, object >;
			int turn = int.Parse( turnValue[ "turn" ].ToString() ) - 1;
			for ( int i = 0; i < 2; i++ )
			{
				var card = cardList[ i ] as Dictionary< string, object >;
				TwoPickData.CandidateCardIds[ turn, i ] = new List< int >() { int.Parse( card[ "cardId1" ].ToString() ),
					int.Parse( card[ "cardId2" ].ToString() ) };
			}
			TwoPickData.PickGetTurn = turn;
		}

		/// <summary>
		/// リセット用に初期化する
		/// </summary>
		private void TwoPickReset()
		{
			// 観戦で行われた場合は自分の方で起こるのでそっちを処理する
			var target = _roomConnectController.OwnCtrl as PlayerControllerForWatching;
			// Resets the owner controller's draft data and marks it IsReset, but clears this
			// instance's saved deck and side lists.
			target.TwoPickData = new TwoPickWatchData();
			target.TwoPickData.IsReset = true;
            _saveTwoPickDeck = new List<int>();
			_selectPickSide = new List< TwoPickCardSelectBase.PICK_SIDE >();
		}

		/// <summary>
		/// 2Pickルールにおいてドラフトビューの遷移直前・直後の一部の処理中に呼ばれる。
		/// </summary>
		protected void TwoPickDeckReset()
		{
			// パラメーター部の初期化
			TwoPickData.SelectedClassId = 0;
			// Clears the selection and the candidates, empties the shared Data.RoomTwoPickInfo
			// deck, and drops the saved diff state, so the next pick starts from turn 0.
			TwoPickData.SelectedCharacterId = 0;
			TwoPickData.Deck = null;
			TwoPickData.CandidateCardIds = null;

			// Dataのリセット
			Data.RoomTwoPickInfo.deckData = new Deck();
			Data.RoomTwoPickInfo.deckData.cardIds = new int[ 0 ];

            _saveTwoPickDeck = new List<int>();
			_selectPickSide = new List< TwoPickCardSelectBase.PICK_SIDE >();

			// ViewのリセットはDraftにいけた時点で行う
		}

		/// <summary>
		/// ルーム作成時にルーム作成者が実行するメソッド。
		/// </summary>
		/// <param name="room">Room.</param>
		public override void CreateRoomServer( RoomConnectController room )
		{
		}
	}
}
