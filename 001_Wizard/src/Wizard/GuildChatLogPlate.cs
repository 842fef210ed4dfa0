/*
 * Displays one chat log message. It picks a layout by who sent the message and shows the parts
 * that need no downloaded resources at once. It fills in the rest once every resource path the
 * message lists appears in the log UI's loaded list. An optional unread marker sits above the
 * entry and pushes the layout down by a fixed margin, which GetHeightSize also adds. Init must run
 * before SetData so that the layouts know the log UI when they build their content maps.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
	public class GuildChatLogPlate : UIBase
	{
		/// <summary>
		/// This margin is used both as the downward offset of the layout root and as extra height
		/// in GetHeightSize, so the two stay in step.
		/// </summary>
		private const int MARGIN_UNREAD_MESSAGE = 26;

		/*--------------------------------------------------------------
		 * Inspector attributes
		--------------------------------------------------------------*/
		[SerializeField]
		private Transform _layoutRoot;
		[SerializeField]
		private GuildChatLogPlateLayoutMember _layoutOwn;
		[SerializeField]
		private GuildChatLogPlateLayoutMember _layoutOtherMember;
		[SerializeField]
		private GuildChatLogPlateLayoutNoMember _layoutNoMember;
		[SerializeField]
		private GameObject _unreadMessageUI;

		/*--------------------------------------------------------------
		 * Variable
		--------------------------------------------------------------*/
		private Scripts.Network.Data.TaskData.Guild.ChatMessageInfo _messageInfo;
		private GuildChatLogUI _logUI;


		/*--------------------------------------------------------------
		 * Public method
		--------------------------------------------------------------*/
		public int GetHeightSize(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo, bool isUnreadMessage)
		{
			// Example: a plate 149 tall plus the unread marker gives 175.
			var heightSize = (int)GetDisplayByMessageInfo(messageInfo).GetPlateSize(messageInfo).y;
			if (isUnreadMessage) {
				heightSize += MARGIN_UNREAD_MESSAGE;
			}

			return heightSize;
		}

		public void Init(GuildChatLogUI logUI)
		{
			_logUI = logUI;
			_layoutOwn.Init(logUI);
			_layoutOtherMember.Init(logUI);
			_layoutNoMember.Init(logUI);
		}

		public void SetData(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo, bool isUnreadMessage)
		{
			// Every layout is hidden first, so a null message leaves the plate blank.
			ClearDisplay();
			if (messageInfo == null) {
				return;
			}

			_messageInfo = messageInfo;
			UpdateUnreadMessage(isUnreadMessage);
			UpdateDisplay();
		}


		/*--------------------------------------------------------------
		 * Private method
		--------------------------------------------------------------*/
		private void ClearDisplay()
		{
			_layoutRoot.localPosition = Vector3.zero;
			_unreadMessageUI.gameObject.SetActive(false);
			_layoutOwn.ClearDisplay();
			_layoutOwn.gameObject.SetActive(false);
			_layoutOtherMember.ClearDisplay();
			_layoutOtherMember.gameObject.SetActive(false);
			_layoutNoMember.ClearDisplay();
			_layoutNoMember.gameObject.SetActive(false);
		}

		private GuildChatLogPlateLayoutBase GetDisplayByMessageInfo(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo info)
		{
			GuildChatLogPlateLayoutBase display = null;
			// Any talker type outside these three leaves display null.
			switch (info.TalkerType) {
			case Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eTalkerType.NO_MEMBER:
				display = _layoutNoMember;
				break;
			case Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eTalkerType.OTHER:
				display = _layoutOtherMember;
				break;
			case Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eTalkerType.OWN:
				display = _layoutOwn;
				break;
			}

			return display;
		}

		private void UpdateUnreadMessage(bool isUnreadMessage)
		{
			_unreadMessageUI.gameObject.SetActive(isUnreadMessage);
			if (isUnreadMessage) {
				_layoutRoot.localPosition = Vector3.down * MARGIN_UNREAD_MESSAGE;
			} else {
				_layoutRoot.localPosition = Vector3.zero;
			}
		}

		private void UpdateDisplay()
		{
			var logDisplay = GetDisplayByMessageInfo(_messageInfo);
			logDisplay.gameObject.SetActive(true);

			logDisplay.SetDisplayBeforeLoad(_messageInfo);
			// The callback reads _messageInfo when it runs, and the id check in CheckResouceLoaded
			// makes sure it is still the same message.
			StartCoroutine(CheckResouceLoaded(_messageInfo.MessageId, _messageInfo.GetResourcePathList(), () =>
			{
				logDisplay.SetDisplayAfterLoad(_messageInfo);
			}));
		}

		private IEnumerator CheckResouceLoaded(int messageId, List<string> checkResourceList, System.Action onLoadEndCallback)
		{
			while (true) {
				// If the plate is reused for another message while waiting, the wait ends without
				// running the callback, so the old message never draws over the new one.
				if (_messageInfo.MessageId != messageId) {
					yield break;
				}

				var isLoaded = true;
				// An empty list counts as loaded, so the callback runs in the same frame the
				// coroutine starts.
				for (int i = 0; i < checkResourceList.Count; i++) {
					if (!_logUI.LoadedResourceList.Contains(checkResourceList[i])) {
						isLoaded = false;
						break;
					}
				}

				if (isLoaded) {
					break;
				}

				// Otherwise the check repeats once per frame until all paths are loaded.
				yield return null;
			}

			onLoadEndCallback.Call();
		}
	}
}
