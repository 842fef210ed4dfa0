/*
 * Shows a text or stamp message in one of two labels. The freely sized label is laid out first; if
 * the text comes out wider than the height-resizing label's width, that label is used instead so
 * the text wraps. GetSize measures by laying out the text, restores both labels' previous text,
 * and adds a fixed frame padding.
 */
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
	/// <summary>
	/// チャットログ内容表示（テキストメッセージ・スタンプ）
	/// </summary>
	public class GuildChatLogContentNormalMessage : GuildChatLogContentBase
	{
		[SerializeField]
		UILabel _labelMessageResizeFreely = null;

		[SerializeField]
		UILabel _labelMessageResizeHeight = null;

		/// <summary>枠大きさ</summary>
		readonly Vector2 PADDING_SIZE_FRAME = new Vector2( 42, 23 );

		public override void SetData( ChatMessageInfo messageInfo )
		{
			// 両方から文字列クリア
			_labelMessageResizeFreely.text = string.Empty;
			// Clearing both labels ensures the one not chosen shows no old text.
			_labelMessageResizeHeight.text = string.Empty;

			SetNormalText( messageInfo.Message );
		}

		public override Vector2 GetSize( ChatMessageInfo messageInfo )
		{
			return GetSizeLabelNormalText( messageInfo ) + PADDING_SIZE_FRAME;
		}

		Vector2 GetSizeLabelNormalText( ChatMessageInfo info )
		{
			// 大きさを取得
			_labelMessageResizeHeight.gameObject.SetActive( true );
			// 現在の文字列を退避
			string lastMessageHeight = _labelMessageResizeHeight.text;
			string lastMessageFreely = _labelMessageResizeFreely.text;

			// サイズを取得して戻す
			UILabel usedLabel = SetNormalText( info.Message );
			// The size comes from whichever label SetNormalText picked for this text.
			Vector2 size = new Vector2( usedLabel.width, usedLabel.height );

			// 元に戻す
			_labelMessageResizeHeight.text = lastMessageHeight;
			_labelMessageResizeFreely.text = lastMessageFreely;

			return size;
		}

		/// <summary>
		/// 通常のメッセージを表示させる
		/// </summary>
		UILabel SetNormalText( string text )
		{
			// とりあえず大きさ制限が無い版で文字を取得
			_labelMessageResizeFreely.gameObject.SetActive( true );
			_labelMessageResizeFreely.InitializeFont();
			_labelMessageResizeFreely.text = text;
			_labelMessageResizeFreely.ProcessText();

			// 大きい場合は大きさ制限ありの版の文字を使用する
			if ( _labelMessageResizeFreely.width > _labelMessageResizeHeight.width )
			{
				// 大きさ制限が無い方を非表示
				_labelMessageResizeFreely.gameObject.SetActive( false );
				_labelMessageResizeHeight.gameObject.SetActive( true );

				_labelMessageResizeHeight.InitializeFont();
				_labelMessageResizeHeight.text = text;
				_labelMessageResizeHeight.ProcessText();

				return _labelMessageResizeHeight;
			}
			else // 小さい場合は大きさ制限が無い版の文字を使用
			{
				// 大きさ制限が有る方を非表示
				_labelMessageResizeHeight.gameObject.SetActive( false );

				//大きさ制限が無い方はそのまま
				return _labelMessageResizeFreely;
			}
		}
	}
}
