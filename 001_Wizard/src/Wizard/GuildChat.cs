/*
 * Drives the guild chat screen: on open it wires the text, stamp, deck, replay and room-match send
 * panels to send handlers, then fetches the first log page and hands it to the log view. Every
 * request goes through StartConnectCommon, which shows center loading for normal requests,
 * suppresses popups for polling ones, and drops success callbacks once the screen has closed.
 * Update advances a polling timer that fetches messages newer than the last one shown, and each
 * chat-info response replaces the interval with its WaitInterval. The newest received message id
 * is saved to PlayerPrefs so the next open can start at the first unread message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard;
using Wizard.Replay;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
	/// <summary>
	/// ギルドチャット（UI全体の制御）
	/// </summary>
	public class GuildChat : GuildCategoryBase
	{
		/// <summary>
		/// OLD and NEW are separate bits, so BOTH is their union (value 3); the value tells
		/// GuildChatInfoTask which side of the anchor message id to fetch.
		/// </summary>
		public enum eRequestDirection
		{
			OLD = 1 << 0,
			NEW = 1 << 1,
			BOTH = OLD | NEW
		}

		/// <summary>
		/// An interval of 0 marks polling as stopped; _isPollingEnable tests against this value.
		/// </summary>
		private const int INVALID_POLLING_TIME = 0;
		/// <summary>
		/// Seconds between polls until a server response supplies WaitInterval; also sent as the
		/// interval parameter of the first requests.
		/// </summary>
		private const int DEFAULT_POLLING_TIME = 3;

		[SerializeField]
		GuildChatLogUI _chatLogUI = null;

		[SerializeField]
		GuildChatSendTextUI _chatSendTextUI = null;

		[SerializeField]
		GuildChatSendStampUI _sendStampUI = null;

		[SerializeField]
		GuildChatSendDeckUI _sendDeckUI = null;

		[SerializeField]
		GuildChatSendReplayUI _sendReplayUI = null;

		[SerializeField]
		GuildChatSendRoomMatchUI _sendRoomMatchUI = null;

		[SerializeField]
		UIEventListener _sendUICloseArea = null;

		[SerializeField]
		GuildChatShareDeckUI _shareDeckUI = null;

		/// <summary>
		/// True while a polling request is in flight; ReadyCloseCategory reads it to decide whether
		/// to show loading.
		/// </summary>
		bool _isConnectPolling = false;
		/// <summary>
		/// Polling interval in seconds: overwritten by each successful chat-info response and set
		/// to 0 by StopPolling.
		/// </summary>
		int _polligInterval = DEFAULT_POLLING_TIME;
		/// <summary>
		/// Seconds since the last reset; UpdatePolling compares it with _polligInterval.
		/// </summary>
		float _pollingIntervalCount = 0;
		/// <summary>
		/// Set when an OLD request returns no messages; from then on AddPastChatLog returns at
		/// once.
		/// </summary>
		bool _isPastLogComplete = false;

		/// <summary>
		/// Tracks whether this class has created center loading, so SetActiveCenterLoading never
		/// creates or closes it twice in a row.
		/// </summary>
		bool _isActiveCenterLoading = false;

		/// <summary>
		/// Static, so it is shared by all GuildChat instances; the success path of
		/// StartConnectCommon checks it to drop responses that arrive after CloseCategory.
		/// </summary>
		static bool _isOpen = false;

		public GuildChatShareDeckUI ShareDeckUI
		{
			get { return _shareDeckUI; }
		}

		bool _isPollingEnable
		{
			get { return ( _polligInterval != INVALID_POLLING_TIME ); }
		}

		public List<int> GetStampList()
		{
			return _guildManager.GuildInfo.StampList;
		}

		/// <summary>
		/// チャット画面を開く
		/// </summary>
		public override void OpenCategory( Action onOpenFinCallBack )
		{
			// Must be true before the first request, or StartConnectCommon would discard its
			// success callback.
			_isOpen = true;

			ResetPolling( DEFAULT_POLLING_TIME );

			// UI初期化
			_chatSendTextUI.Init( SendTextMessage, OnOpenTextInputUI, OnCloseTextInputUI );
			_sendStampUI.Init( SendStamp, OnOpenStampUI, OnCloseStampUI, GetStampList() );
			_sendDeckUI.Init( SendDeckShare, this );
			_sendReplayUI.Init( SendReplayShare, this );
			_sendRoomMatchUI.SetEventOnRoomMatchSettingDecide( SendRoomMatch );
			_shareDeckUI.Init( _chatLogUI );

			_chatLogUI.Init( this );

			// 外の範囲をクリックしたときの処理
			_sendUICloseArea.onClick += delegate( GameObject g )
			{
				// Closing both panels here means the log area is restored no matter which panel
				// was open.
				_chatSendTextUI.CloseInputUI( false, null ); // テキストは閉じて表示上限変更
				_sendStampUI.CloseStampList( null ); // スタンプ一覧を閉じる
			};

			// ギルドチャット情報を取得して、開いたときのUIを作る
			StartConnectGuildChatInfo( () =>
			{
				// The caller's open callback runs only after the first chat log has been fetched
				// and the view built.
				onOpenFinCallBack.Call();
			} );
		}

		/// <summary>
		/// If a poll is still in flight, non-forced loading is shown; that poll's success or
		/// failure handler hides it again.
		/// </summary>
		public override void ReadyCloseCategory()
		{
			// ポーリング通信中の場合はcenter-loadingを表示
			if ( _isConnectPolling )
			{
				SetActiveCenterLoading( true, false );
			}

			// Prevents new polls from starting; a request already in flight still completes.
			StopPolling();
		}

		/// <summary>
		/// Clears _isOpen first so late responses are ignored, then destroys this GameObject.
		/// </summary>
		public override void CloseCategory()
		{
			_isOpen = false;
			_chatLogUI.CloseChatLogView();
			GameObject.Destroy( gameObject );
		}

		/// <summary>
		/// The text input and the stamp list share the space under the log, so opening one closes
		/// the other before the log shrinks.
		/// </summary>
		void OnOpenTextInputUI( GuildChatOpenCloseAnimation openCloseAnim )
		{
			_sendStampUI.CloseStampList( null ); // スタンプ一覧を閉じる
			_chatLogUI.ChangeLogViewSizeByInputUIAnimation( openCloseAnim ); // ログ表示画面を上下縮小アニメーション
		}

		void OnCloseTextInputUI( GuildChatOpenCloseAnimation openCloseAnim )
		{
			// The log only grows back when the other panel is not open, so it is not expanded
			// while still covered.
			if ( !_sendStampUI.IsOpen )
			{
				_chatLogUI.ChangeLogViewSizeByInputUIAnimation( openCloseAnim ); // ログ表示画面を上下拡大アニメーション
			}
		}

		/// <summary>
		/// テキスト送信処理
		/// </summary>
		void SendTextMessage( string text )
		{
			// Posts a MESSAGE; on success the input closes with animation, then new messages are
			// fetched and the log scrolls to the newest.
			GuildChatTask task = new GuildChatTask();
			task.SetParameter( eSendType.MESSAGE, text );

			StartConnectCommon( task, delegate ( NetworkTask.ResultCode code )
			{
				_chatSendTextUI.CloseInputUI( true, delegate () // テキストを閉じて表示上限変更
				{
					AddNewChatLogAfterSendChat();
				} );
			}, false );
		}

		void OnOpenStampUI( GuildChatOpenCloseAnimation openCloseAnim )
		{
			_chatSendTextUI.CloseInputUI( false, null ); // テキスト入力を閉じる
			_chatLogUI.ChangeLogViewSizeByInputUIAnimation( openCloseAnim ); // ログ表示画面を上下縮小アニメーション
		}

		void OnCloseStampUI( GuildChatOpenCloseAnimation openCloseAnim )
		{
			if ( !_chatSendTextUI.IsOpen )
			{
				_chatLogUI.ChangeLogViewSizeByInputUIAnimation( openCloseAnim ); // ログ表示画面を上下拡大アニメーション
			}
		}

		void SendStamp( int id )
		{
			GuildChatTask task = new GuildChatTask();
			// The stamp id is sent as its decimal string with type STAMP.
			task.SetParameter( eSendType.STAMP, id.ToString() );

			StartConnectCommon( task, delegate ( NetworkTask.ResultCode code )
			{
				_sendStampUI.CloseStampList( delegate () // スタンプを閉じて表示上限変更
				{
					AddNewChatLogAfterSendChat();
				} );
			}, false );
		}

		void SendDeckShare( DeckData deckData )
		{
			GuildChatDeckTask task = new GuildChatDeckTask();
			// The deck's format is converted with Data.FormatConvertApi before being sent with the
			// deck id.
			int format = Data.FormatConvertApi( deckData.Format );
			int deckId = deckData.GetDeckID();
			task.SetParameter( format, deckId );

			StartConnectCommon( task, delegate ( NetworkTask.ResultCode code )
			{
				AddNewChatLogAfterSendChat();
			}, false );
		}

		void SendReplayShare( ReplayInfoItem replayInfo )
		{
			GuildChatReplayTask task = new GuildChatReplayTask();
			task.SetParameter( replayInfo.battle_id );

			StartConnectCommon( task, delegate ( NetworkTask.ResultCode code )
			{
				AddNewChatLogAfterSendChat();
			}, false );
		}

		void SendRoomMatch()
		{
			// Polling stops before leaving for the Room scene, so no chat request starts during
			// the transition.
			StopPolling();

			//ルームマッチのバトルタイプでセット
			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ROOMBATTLE;

			//進行中ジョイン招待のフッターアイコン非表示
			UIManager.GetInstance()._Footer.InviteIconDisp( false );

			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Room );
		}

		/// <summary>
		/// Fetches messages newer than the last one shown, then moves the log to the newest
		/// message.
		/// </summary>
		void AddNewChatLogAfterSendChat()
		{
			AddNewChatLog( delegate ()
			{
				_chatLogUI.MoveNewMessagePosition();
			} );
		}

		void StopPolling()
		{
			_polligInterval = INVALID_POLLING_TIME;
			_pollingIntervalCount = 0;
		}

		/// <summary>
		/// Restarts the countdown with a new interval; e.g. ResetPolling(3) means the next poll
		/// fires about 3 seconds later.
		/// </summary>
		void ResetPolling( int intervalTime )
		{
			_polligInterval = intervalTime;
			_pollingIntervalCount = 0;
		}

		/// <summary>
		/// False while a dialog is open or the shared deck card view is shown; Update and
		/// AddNewChatLog use it to hold log view updates.
		/// </summary>
		bool GetCanUpdateUI()
		{
			// ダイアログが開いている場合はUI更新を行わない
			if ( UIManager.GetInstance().isOpenDialog() )
			{
				return false;
			}

			if ( _shareDeckUI.IsShowDeckCardView() )
			{
				return false;
			}

			return true;
		}

		void Update()
		{
			UpdatePolling();

			// Re-enables log view updates once nothing blocks them again.
			if ( !_chatLogUI.IsEnableUpdateUI && GetCanUpdateUI() )
			{
				_chatLogUI.SetEnableUpdateUI();
			}
		}

		/// <summary>
		/// Example: with an interval of 3 at 60 fps the count grows about 0.0167 per frame and
		/// reaches 3 after about 180 frames; the count is reset by pollingChatLog or AddNewChatLog,
		/// not here.
		/// </summary>
		void UpdatePolling()
		{
			if ( !_isPollingEnable )
			{
				return;
			}

			_pollingIntervalCount += Time.deltaTime;
			if ( _polligInterval <= _pollingIntervalCount )
			{
				pollingChatLog();
			}
		}

		/// <summary>
		/// Checks the shared network manager, so a poll is skipped while any request is running,
		/// and the countdown restarts for a full interval.
		/// </summary>
		void pollingChatLog()
		{
			// 通信中の場合、次回処理までの時間をリセットする。
			// ネットワーク切断ダイアログ表示中。同一画面では接続しに行かないようにするため、次回処理まで時間をリセットする。
			if ( Toolbox.NetworkManager.isConnect || NetworkUI.GetInstance().IsOpenErrorDialog() )
			{
				ResetPolling( _polligInterval );
				return;
			}

			AddNewChatLog( isPolling: true );
		}

		/// <summary>
		/// A stored id of 0 or more resumes from the read position; a negative value starts from
		/// the latest messages.
		/// </summary>
		void StartConnectGuildChatInfo( Action callbackOnSuccess )
		{
			int latestMessageId = PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.READ_LATEST_GUILD_CHAT_MESSAGE_ID );
			if ( latestMessageId >= 0 ) // 存在していれば既読
			{
				CreateChatLogReadMessage( latestMessageId, callbackOnSuccess );
			}
			else // 最初から表示
			{
				CreateChatLog( callbackOnSuccess );
			}
		}

		// 既読情報を使ったログ作成
		void CreateChatLogReadMessage( int latestMessageId, Action callbackOnSuccess )
		{
			GuildChatInfoTask task = new GuildChatInfoTask();
			// Fetches messages on both sides of the last read id so the view can show read and
			// unread messages together.
			task.SetParameter( latestMessageId, eRequestDirection.BOTH, DEFAULT_POLLING_TIME );

			StartConnectCommon( task, delegate ( NetworkTask.ResultCode code )
			{
				_polligInterval = task.ChatInfo.WaitInterval;
				List<ChatMessageInfo> chatList = task.ChatInfo.ChatMessageList;

				// readIndex defaults to the last entry (0 when empty). Example: ids 10,11,12,13
				// and last read 11: FindIndex gives 1, plus 1 is 2, so readIndex 2 (id 12) and 13
				// is saved as read. If 11 is missing, the sum is 0, fails the check, and readIndex
				// stays 3.
				int readIndex = Mathf.Max( chatList.Count - 1, 0 );
				int lastReadMessageId = -1;
				if ( chatList.Count > 0 )
				{
					int newestMesId = chatList.Last().MessageId; // ID取得
					if ( latestMessageId != newestMesId ) // 最新既読と同じメッセージが来たら、最新の未読から表示
					{
						int lastReadIndex = chatList.FindIndex( x => x.MessageId == latestMessageId ) + 1;
						if ( lastReadIndex > 0 && chatList.Count > lastReadIndex )
						{
							readIndex = lastReadIndex;
							lastReadMessageId = chatList[readIndex].MessageId;
						}
						SaveReadLatestId( newestMesId ); // 一番新しいメッセージを既読保存
					}
				}

				// AddPastChatLog is handed to the view as its callback for fetching older
				// messages.
				_chatLogUI.CreateChatLogView( chatList, readIndex, AddPastChatLog, callbackOnSuccess, lastReadMessageId );
			}, false );
		}

		// 最初からのログ作成情報
		void CreateChatLog( Action callbackOnSuccess )
		{
			GuildChatInfoTask task = new GuildChatInfoTask();
			// With no read position, requests the latest messages, marks the newest as read and
			// places readIndex on the last entry.
			task.SetParameterLatestLog( DEFAULT_POLLING_TIME );

			StartConnectCommon( task, delegate ( NetworkTask.ResultCode code )
			{
				_polligInterval = task.ChatInfo.WaitInterval;
				List<ChatMessageInfo> chatList = task.ChatInfo.ChatMessageList;

				int readIndex = Mathf.Max( chatList.Count - 1, 0 );
				if ( chatList.Count > 0 )
				{
					int newestMesId = chatList.Last().MessageId; // ID取得
					SaveReadLatestId( newestMesId ); // 一番新しいメッセージを既読保存
				}

				_chatLogUI.CreateChatLogView( chatList, readIndex, AddPastChatLog, callbackOnSuccess );
			}, false );
		}

		void AddNewChatLog( Action callbackOnSuccess = null, bool isPolling = false )
		{
			GuildChatInfoTask task = new GuildChatInfoTask();
			// Restarts the countdown at request time, so the next poll is measured from this
			// request.
			ResetPolling( _polligInterval );

			// Anchors on the id of the last shown message to fetch only newer ones; with an empty
			// log, requests the latest messages instead.
			if ( _chatLogUI.ChatLogList.Count > 0 )
			{
				int lastLogId = _chatLogUI.ChatLogList[_chatLogUI.ChatLogList.Count - 1].MessageId;
				task.SetParameter( lastLogId, eRequestDirection.NEW, _polligInterval );
			}
			else
			{
				task.SetParameterLatestLog( _polligInterval );
			}

			StartConnectCommon( task, delegate ( NetworkTask.ResultCode code )
			{
				_polligInterval = task.ChatInfo.WaitInterval;
				List<ChatMessageInfo> chatList = task.ChatInfo.ChatMessageList;

				// With nothing new, only the callback runs; the saved read id and the view are
				// left unchanged.
				if ( chatList.Count <= 0 )
				{
					callbackOnSuccess.Call();
					return;
				}

				int newestMesId = chatList.Last().MessageId; // ID取得
				SaveReadLatestId( newestMesId ); // 一番新しいメッセージを既読保存

				// GetCanUpdateUI is passed so the view knows whether it may refresh at once.
				_chatLogUI.AddChatLogView( chatList, eRequestDirection.NEW, GetCanUpdateUI(), callbackOnSuccess );
			}, isPolling );
		}

		/// <summary>
		/// Anchors on ChatLogList[0], the oldest shown message, and requests OLD messages before
		/// it.
		/// </summary>
		void AddPastChatLog()
		{
			// 最初から見たら処理はしない
			if ( _isPastLogComplete )
			{
				return;
			}

			// 過去ログ分を先に取る
			int firstLogId = _chatLogUI.ChatLogList[0].MessageId;
			GuildChatInfoTask task = new GuildChatInfoTask();
			task.SetParameter( firstLogId, eRequestDirection.OLD, _polligInterval );

			StartConnectCommon( task, delegate ( NetworkTask.ResultCode code )
			{
				List<ChatMessageInfo> chatList = task.ChatInfo.ChatMessageList;
				// An empty reply marks the start of the log as reached, but the empty list is
				// still passed to the view.
				if ( task.ChatInfo.ChatMessageList.Count <= 0 )
				{
					// 最初のログに達したら読み込み完了にする
					_isPastLogComplete = true;
				}

				_polligInterval = task.ChatInfo.WaitInterval;

				// 過去ログに追加
				_chatLogUI.AddChatLogView( chatList, eRequestDirection.OLD );
			}, false );
		}

		void SaveReadLatestId( int latestMessageId )
		{
			// Stored in PlayerPrefs so StartConnectGuildChatInfo can resume from it on the next
			// open.
			PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.READ_LATEST_GUILD_CHAT_MESSAGE_ID, latestMessageId );
		}

		/// <summary>
		/// 通信を行う
		/// </summary>
		public void StartConnectCommon( NetworkTask task, Action<NetworkTask.ResultCode> callbackOnSuccess, bool isPolling = false )
		{
			// Polling requests skip Cute's timeout and HTTP status popups and show no loading;
			// normal requests force center loading. Each mode gets its own error handlers.
			Action<NetworkTask.ResultCode> onFailureError;
			Action<int> onResultError;

			// ポーリングであるかどうか
			if ( isPolling )
			{
				// ポーリング時はcute側のポップアップを出さない
				task.SkipCuteTimeOutPopup();
				task.SkipCuteHttpStatusErrorPopup();

				_isConnectPolling = true;

				onFailureError = OnConnectFailureErrorPolling;
				onResultError = OnConnectResultErrorPolling;
			}
			else // 通常接続
			{
				// ポーリング以外ではcenter-loadingを表示
				SetActiveCenterLoading( true, true );

				onFailureError = OnConnectFailureError;
				onResultError = OnConnectResultError;
			}

			// The coroutine runs on UIManager, so it keeps running after this object is destroyed;
			// the _isOpen check then drops the success result.
			UIManager.GetInstance().StartCoroutine( Toolbox.NetworkManager.Connect(
				task,
				// ネットワーク成功時処理(+通常接続なら)centerLoading削除
				delegate ( NetworkTask.ResultCode code )
				{
					if ( isPolling )
					{
						_isConnectPolling = false;
						SetActiveCenterLoading( false, false );
					}
					else
					{
						SetActiveCenterLoading( false, true );
					}

					// 処理中に表示が閉じたら、反映しない
					if ( _isOpen )
					{
						callbackOnSuccess.Call( code );
					}
				},
				onFailureError,
				onResultError, true, false, !isPolling ) );
		}

		/// <summary>
		/// A polling network failure only hides loading and restarts the countdown, so the next
		/// poll retries after one interval.
		/// </summary>
		void OnConnectFailureErrorPolling( NetworkTask.ResultCode code )
		{
			_isConnectPolling = false;
			SetActiveCenterLoading( false, false );
			ResetPolling( _polligInterval ); // 次回処理までの時間をリセットする。
		}

		/// <summary>
		/// A polling result error stops polling entirely.
		/// </summary>
		void OnConnectResultErrorPolling( int error )
		{
			_isConnectPolling = false;
			SetActiveCenterLoading( false, false );
			StopPolling(); // ポーリングを停止する
		}

		/// <summary>
		/// A normal network failure only hides loading; the polling schedule is left running.
		/// </summary>
		void OnConnectFailureError( NetworkTask.ResultCode code )
		{
			SetActiveCenterLoading( false, true );
		}

		/// <summary>
		/// A normal result error also stops polling.
		/// </summary>
		void OnConnectResultError( int error )
		{
			SetActiveCenterLoading( false, true );
			StopPolling();
		}

		/// <summary>
		/// Returns early when the state is unchanged; force is passed through to UIManager for both
		/// creation and closing.
		/// </summary>
		void SetActiveCenterLoading( bool isActive, bool force = true )
		{
			if ( _isActiveCenterLoading == isActive )
			{
				return;
			}

			_isActiveCenterLoading = isActive;

			if ( isActive )
			{
				UIManager.GetInstance().createInSceneCenterLoading( false, false, force );
			}
			else
			{
				UIManager.GetInstance().closeInSceneCenterLoading( force, false );
			}
		}
	}
}
