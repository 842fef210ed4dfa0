/*
 * Shows a shared deck in a chat log entry. SetData keeps the deck data and fills the deck list,
 * class and format views; when the message has no deck, the deck root is hidden and only the
 * notice is shown in its end style. GetSize returns a fixed 514x172 for decks and otherwise asks
 * the notice part for its size. The view button and the deck list itself both open the deck view
 * through the owning GuildChat's ShareDeckUI.
 */
using System.Collections;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
	/// <summary>
	/// チャットログ内容表示（デッキ）
	/// </summary>
	public class GuildChatLogContentDeck : GuildChatLogContentBase
	{
		[SerializeField]
		GameObject _rootDeckUI = null;

		[SerializeField]
		ClassInfoParts _classInfoParts;

		[SerializeField]
		UISprite _formatIconSprite;

		[SerializeField]
		UILabel _formatLabel;

		[SerializeField]
		DeckListDeck _deckLogUI;

		[SerializeField]
		UIButton _btnDeckView;

		[SerializeField]
		GuildChatLogPartsNotice _noticeUI = null;

		/// <summary>
		/// Kept from SetData so the click handler can pass it to ShowDeckView; null when the
		/// message carried no deck.
		/// </summary>
		ChatMessageInfo.DeckLogData _deckLogData;

		static readonly Vector2 SIZE_DECK_CONTENT = new Vector2( 514f, 172f );

		public override void SetData( ChatMessageInfo messageInfo )
		{
			_deckLogData = messageInfo.DeckInfo;
			SetDeckDisplay( _deckLogData );
		}

		public override Vector2 GetSize( ChatMessageInfo messageInfo )
		{
			if ( messageInfo.DeckInfo != null )
			{
				return SIZE_DECK_CONTENT;
			}
			return _noticeUI.GetSize( GetNoticeText( true ), true );
		}

		protected override void OnInit()
		{
			// ボタン初期化
			EventDelegate onClick = new EventDelegate( () => OnClickBtnDeckView() );

			// Clearing before adding leaves a single handler even if OnInit runs again; the same
			// delegate goes to both buttons.
			_btnDeckView.onClick.Clear();
			_btnDeckView.onClick.Add( onClick );

			UIButton deckLogBtn = _deckLogUI.GetComponent<UIButton>();
			deckLogBtn.onClick.Clear();
			deckLogBtn.onClick.Add( onClick );

			UIEventListener.Get( _deckLogUI.gameObject ).onPress += delegate ( GameObject g, bool b )
			{
				StartCoroutine( PushedAnimation( g ) );
			};
		}

		/// <summary>
		/// デッキの表示設定
		/// </summary>
		void SetDeckDisplay( ChatMessageInfo.DeckLogData deckLogData )
		{
			// isEnd is true when the message has no deck; it picks both the notice text and its
			// style.
			bool isEnd = ( deckLogData == null );
			_rootDeckUI.SetActive( !isEnd );

			// お知らせを表示
			_noticeUI.gameObject.SetActive( true );
			_noticeUI.SetText( GetNoticeText( isEnd ), isEnd );

			if ( !isEnd )
			{
				DeckData deckData = deckLogData.DeckData;

				// デッキ表示
				_deckLogUI.Initialize( deckData );
				_deckLogUI.SetDisplayByDeckData( true );

				// クラス情報
				SetViewClass( deckData.GetDeckClassID() );

				// フォーマット
				SetViewFormat( deckData.Format );
			}
		}

		string GetNoticeText( bool isEnd )
		{
			if ( isEnd )
			{
				return Data.SystemText.Get( "Guild_Chat_0010" );
			}
			return Data.SystemText.Get( "Guild_Chat_0009" );
		}

		/// <summary>クラス表示関連の反映</summary>
		void SetViewClass( int classId )
		{
			ClassCharacterMasterData classData = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId( classId );
			_classInfoParts.InitByCharaPrm( classData );
		}

		/// <summary>フォーマット表示の反映</summary>
		void SetViewFormat( Format format )
		{
			string spriteName = FormatBehaviorManager.GetDefaultBehaviour( format ).SmallIconSpriteName;
			string formatName = FormatBehaviorManager.GetFormatName( format );

			_formatIconSprite.spriteName = spriteName;
			_formatLabel.text = formatName;

			// An empty sprite or format name hides that element instead of leaving it blank.
			_formatIconSprite.gameObject.SetActive( spriteName != string.Empty );
			_formatLabel.gameObject.SetActive( formatName != string.Empty );
		}

		/// <summary>
		/// Plays the scale tween forward, waits while the left mouse button is held, then plays it
		/// in reverse; does nothing without a TweenScale.
		/// </summary>
		IEnumerator PushedAnimation( GameObject obj )
		{
			var tween = obj.GetComponent<TweenScale>();
			if ( !tween )
			{
				yield break;
			}

			tween.PlayForward();
			while ( Input.GetMouseButton( 0 ) )
			{
				yield return null;
			}
			tween.PlayReverse();
		}

		/// <summary>
		/// クリックイベント デッキ表示
		/// </summary>
		void OnClickBtnDeckView()
		{
			// 決定音
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_COMMON_BUTTON );

			_logUI.GuildChat.ShareDeckUI.ShowDeckView( _deckLogData );
		}
	}
}
