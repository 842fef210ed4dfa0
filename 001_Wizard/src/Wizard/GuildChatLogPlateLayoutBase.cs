/*
 * Common base for a chat plate's layouts. Each subclass supplies a map from message type to
 * content component, and the base looks up the right content for sizing, showing and hiding.
 * Display is split into two steps: a before-load step for the subclass's own parts, and an
 * after-load step that shows the content and then runs the subclass hook.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public abstract class GuildChatLogPlateLayoutBase : MonoBehaviour
	{
		protected GuildChatLogUI _logUI;
		/// <summary>
		/// The subclass builds this map lazily on first use. InitContentList hands _logUI to each
		/// content, so Init has to run before the map is built.
		/// </summary>
		private Dictionary<Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType, GuildChatLogContentBase> _contentList;


		/*--------------------------------------------------------------
		 * Public method
		--------------------------------------------------------------*/
		public abstract Vector2 GetPlateSize(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo);

		public void Init(GuildChatLogUI logUI)
		{
			_logUI = logUI;
		}

		public void ClearDisplay()
		{
			ClearAllContentDisplay();
			OnClearDisplay();
		}

		public void SetDisplayBeforeLoad(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			OnSetDisplayBeforeLoad(messageInfo);
		}

		public void SetDisplayAfterLoad(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			SetContentDisplay(messageInfo);
			OnSetDisplayAfterLoad(messageInfo);
		}

		protected abstract Dictionary<Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType, GuildChatLogContentBase> InitContentList();
		protected abstract void OnClearDisplay();
		protected abstract void OnSetDisplayBeforeLoad(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo);
		protected abstract void OnSetDisplayAfterLoad(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo);
		/// <summary>
		/// The size comes from whichever content is mapped to the message type, not from what is
		/// currently shown.
		/// </summary>
		protected Vector2 GetContentSize(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			var display = GetContent(messageInfo.MessageType);
			return display.GetSize(messageInfo);
		}


		/*--------------------------------------------------------------
		 * Private method
		--------------------------------------------------------------*/
		private void SetContentDisplay(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			var display = GetContent(messageInfo.MessageType);
			display.gameObject.SetActive(true);
			display.SetData(messageInfo);
		}

		private Dictionary<Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType, GuildChatLogContentBase> GetContetntList()
		{
			if (_contentList == null) {
				_contentList = InitContentList();
			}

			return _contentList;
		}

		private GuildChatLogContentBase GetContent(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType messageType)
		{
			GuildChatLogContentBase content;
			// An unmapped message type yields null here.
			GetContetntList().TryGetValue(messageType, out content);

			return content;
		}

		private void ClearAllContentDisplay()
		{
			foreach (var content in GetContetntList()) {
				var display = content.Value;
				// Null entries, such as an unassigned serialized field, are skipped. A component
				// mapped under several types is simply hidden once per entry.
				if (display != null) {
					display.gameObject.SetActive(false);
				}
			}
		}
	}
}
