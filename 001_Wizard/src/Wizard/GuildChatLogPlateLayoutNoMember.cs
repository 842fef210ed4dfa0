/*
 * Lays out system messages that have no member speaker, such as join, leave and leader-change
 * entries. All seven such message types map to one information content component. The plate is
 * just that content's size, with a background sprite stretched to match before resources load.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public class GuildChatLogPlateLayoutNoMember : GuildChatLogPlateLayoutBase
	{
		/*--------------------------------------------------------------
		 * Inspector attributes
		--------------------------------------------------------------*/
		[SerializeField]
		private UISprite _spriteBG;

		[SerializeField]
		private GuildChatLogContentInfomation _infomationContent;


		/*--------------------------------------------------------------
		 * Override
		--------------------------------------------------------------*/
		public override Vector2 GetPlateSize(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			// There is no extra chrome, so the plate is exactly the content size.
			return GetContentSize(messageInfo);
		}

		protected override Dictionary<Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType, GuildChatLogContentBase> InitContentList()
		{
			// The same component appears under every key, so the loop below runs its Init seven
			// times.
			var contentList = new Dictionary<Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType, GuildChatLogContentBase>(7);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.JOIN, _infomationContent);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.LEAVE, _infomationContent);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.CHANGE_LEADER, _infomationContent);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.CHANGE_SUB_LEADER, _infomationContent);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.CREATE_GUILD, _infomationContent);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.REMOVE, _infomationContent);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.DESCRIPTION, _infomationContent);

			foreach (var content in contentList) {
				content.Value.Init(_logUI);
			}

			return contentList;
		}

		protected override void OnClearDisplay()
		{
			// The background stays active when cleared, and SetDisplayBG resizes it for the next
			// message.
			_spriteBG.gameObject.SetActive(true);
		}

		protected override void OnSetDisplayBeforeLoad(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			SetDisplayBG(messageInfo);
		}

		/// <summary>
		/// Nothing is needed after loading beyond the content that the base class shows.
		/// </summary>
		protected override void OnSetDisplayAfterLoad(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
		}


		/*--------------------------------------------------------------
		 * Private method
		--------------------------------------------------------------*/
		private void SetDisplayBG(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			_spriteBG.gameObject.SetActive(true);
			// The background is sized from the content before loading, so it has the right size
			// even while the content itself is still hidden. The values are truncated to int.
			var size = GetPlateSize(messageInfo);
			_spriteBG.width = (int)size.x;
			_spriteBG.height = (int)size.y;
		}
	}
}
