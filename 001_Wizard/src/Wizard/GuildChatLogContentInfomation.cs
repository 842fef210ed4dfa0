/*
 * Renders one system event line, such as a member joining or a leader change, at a fixed 800x38
 * size. The text key for each message type comes from a table built on first use, and for
 * member-related types the user's name is passed to SystemText as an argument. The creation time
 * text is shown next to it.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
	/// <summary>
	/// チャットログ内容表示（情報表示用）
	/// </summary>
	public class GuildChatLogContentInfomation : GuildChatLogContentBase
	{
		static readonly Vector2 SIZE_CONTENT = new Vector2( 800f, 38f );

		[SerializeField]
		UILabel _labelInfoText;

		[SerializeField]
		UILabel _labelTime;

		/// <summary>
		/// Built on the first GetInfoText call and reused for all later messages in this entry.
		/// </summary>
		Dictionary<ChatMessageInfo.eMessageType, string> _infoTextList;

		public override void SetData( ChatMessageInfo messageInfo )
		{
			_labelInfoText.text = GetInfoText( messageInfo );
			_labelTime.text = messageInfo.GetCreateTimeText();
		}

		public override Vector2 GetSize( ChatMessageInfo messageInfo )
		{
			return SIZE_CONTENT;
		}

		string GetInfoText( ChatMessageInfo messageInfo )
		{
			ChatMessageInfo.eMessageType type = messageInfo.MessageType;
			if ( _infoTextList == null )
			{
				_infoTextList = GetMessageList();
			}

			string textId;
			// A type missing from the table leaves textId null.
			_infoTextList.TryGetValue( type, out textId );

			// JOIN, LEAVE, CHANGE_LEADER, CHANGE_SUB_LEADER and REMOVE take the user's name;
			// CREATE_GUILD and DESCRIPTION use the key alone.
			if ( IsNeedUserNameType( type ) )
			{
				return Data.SystemText.Get( textId, messageInfo.UserInfo.Name );
			}
			else
			{
				return Data.SystemText.Get( textId );
			}
		}

		bool IsNeedUserNameType( ChatMessageInfo.eMessageType type )
		{
			switch ( type )
			{
				case ChatMessageInfo.eMessageType.JOIN:
				case ChatMessageInfo.eMessageType.LEAVE:
				case ChatMessageInfo.eMessageType.CHANGE_LEADER:
				case ChatMessageInfo.eMessageType.CHANGE_SUB_LEADER:
				case ChatMessageInfo.eMessageType.REMOVE:
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Each type is added once; Dictionary.Add throws if a key is added twice.
		/// </summary>
		Dictionary<ChatMessageInfo.eMessageType, string> GetMessageList()
		{
			Dictionary<ChatMessageInfo.eMessageType, string> list = new Dictionary<ChatMessageInfo.eMessageType, string>();

			list.Add( ChatMessageInfo.eMessageType.JOIN, "Guild_Chat_0019" );
			list.Add( ChatMessageInfo.eMessageType.LEAVE, "Guild_Chat_0020" );
			list.Add( ChatMessageInfo.eMessageType.CHANGE_LEADER, "Guild_Chat_0025" );
			list.Add( ChatMessageInfo.eMessageType.CHANGE_SUB_LEADER, "Guild_Chat_0021" );
			list.Add( ChatMessageInfo.eMessageType.CREATE_GUILD, "Guild_Chat_0022" );
			list.Add( ChatMessageInfo.eMessageType.REMOVE, "Guild_Chat_0023" );
			list.Add( ChatMessageInfo.eMessageType.DESCRIPTION, "Guild_Chat_0024" );

			return list;
		}
	}
}
