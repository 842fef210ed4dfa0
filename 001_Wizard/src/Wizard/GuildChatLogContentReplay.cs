/*
 * Shows a shared replay in a chat log entry. SetData keeps the message and, when it carries replay
 * info, fills a replay info view created from a prefab on first use and reused afterwards; without
 * replay info it hides the replay root and shows the notice in its end style. Pressing play
 * requests replay details for the message id through the owning GuildChat and, on success, starts
 * the replay with a return to the Guild scene.
 */
using UnityEngine;
using Wizard.Replay;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
	/// <summary>
	/// チャットログ内容表示（リプレイ）
	/// </summary>
	public class GuildChatLogContentReplay : GuildChatLogContentBase
	{
		/// <summary>
		/// Used when the message has replay info; otherwise GetSize asks the notice part for its
		/// size.
		/// </summary>
		static readonly Vector2 SIZE_REPLAY_CONTENT = new Vector2( 514f, 156 );

		[SerializeField]
		GuildChatReplayInfoView _prefabReplayInfoUI;

		[SerializeField]
		GameObject _rootReplayInfoUI;

		[SerializeField]
		GuildChatLogPartsNotice _noticeUI;

		GuildChatReplayInfoView _replayInfoView;
		/// <summary>
		/// Kept so the play handler can read the message id and replay info later.
		/// </summary>
		ChatMessageInfo _messageInfo;

		public override void SetData( ChatMessageInfo messageInfo )
		{
			_messageInfo = messageInfo;
			SetReplayDisplay( messageInfo.ReplayInfo );
		}

		public override Vector2 GetSize( ChatMessageInfo messageInfo )
		{
			if ( messageInfo.ReplayInfo != null )
			{
				return SIZE_REPLAY_CONTENT;
			}
			return _noticeUI.GetSize( GetNoticeText( true ), true );
		}

		void SetReplayDisplay( ReplayInfoItem replayInfo )
		{
			bool isEnd = ( replayInfo == null );
			_rootReplayInfoUI.SetActive( !isEnd );

			// お知らせを表示
			_noticeUI.gameObject.SetActive( true );
			_noticeUI.SetText( GetNoticeText( isEnd ), isEnd );

			if ( !isEnd )
			{
				SetReplayInfoView();
			}
		}

		string GetNoticeText( bool isEnd )
		{
			if ( isEnd )
			{
				return Data.SystemText.Get( "Guild_Chat_0015" );
			}
			return Data.SystemText.Get( "Guild_Chat_0027" );
		}

		/// <summary>
		/// リプレイ情報表示の追加
		/// </summary>
		void SetReplayInfoView()
		{
			// The view is created once per entry; later SetData calls reuse it.
			if ( _replayInfoView == null )
			{
				_replayInfoView = NGUITools.AddChild( _rootReplayInfoUI, _prefabReplayInfoUI.gameObject ).GetComponent<GuildChatReplayInfoView>();
			}

			ChatUserInfo userInfo = _messageInfo.UserInfo;
			_replayInfoView.SetData( userInfo, _messageInfo.ReplayInfo, OnClickBtnPlayReplay );
		}

		void OnClickBtnPlayReplay()
		{
			// 決定音
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE_TRANS );

			// 通信してリプレイデータを取得
			Wizard.Scripts.Network.Data.TaskData.Guild.GuildReplayDetailTask task = new Wizard.Scripts.Network.Data.TaskData.Guild.GuildReplayDetailTask();
			task.SetParameter( _messageInfo.MessageId );

			// Going through StartConnectCommon shows center loading during the request and skips
			// the success step if the chat has closed meanwhile.
			_logUI.GuildChat.StartConnectCommon( task, delegate ( Cute.NetworkTask.ResultCode r )
			{
				// リプレイ終了後はギルド画面に戻る
				ReplayController.StartPlayReplay( _messageInfo.ReplayInfo, UIManager.ViewScene.Guild );
			}, false );
		}
	}
}
