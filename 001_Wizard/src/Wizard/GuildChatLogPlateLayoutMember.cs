/*
 * Lays out a message from a guild member and serves both the player's own messages and other
 * members' messages. The name and send time are set before resources load, and the emblem and the
 * frame sized around the content are set afterward. GetPlateSize adds fixed chrome to the content
 * size and keeps the plate at least as tall as the emblem texture.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public class GuildChatLogPlateLayoutMember : GuildChatLogPlateLayoutBase
	{
		/*--------------------------------------------------------------
		 * Const
		--------------------------------------------------------------*/
		private readonly Vector2 BASE_SIZE_WITHOUT_CONTENT_DISPLAY = new Vector2(100, 29);
		/// <summary>
		/// BASE_SIZE_WITHOUT_CONTENT_DISPLAY above is added to the content size in GetPlateSize.
		/// This minimum only bounds the frame sprite in SetDisplayFrame.
		/// </summary>
		private readonly Vector2 MIN_SIZE_SPRITE_FRAME = new Vector2(48, 39);


		/*--------------------------------------------------------------
		 * Inspector attributes
		--------------------------------------------------------------*/
		[SerializeField]
		private UISprite _spriteFrame;
		[SerializeField]
		private UITexture _textureEmblem;
		[SerializeField]
		private UILabel _labelUserName;
		[SerializeField]
		private UILabel _labelSendTime;
		[SerializeField]
		private GuildChatLogPartsNotice _noticeUI;

		[SerializeField]
		private GuildChatLogContentNormalMessage _normalMessageContent;
		[SerializeField]
		private GuildChatLogContentStamp _stampContent;
		[SerializeField]
		private GuildChatLogContentDeck _deckContent;
		[SerializeField]
		private GuildChatLogContentReplay _replayContent;
		[SerializeField]
		private GuildChatLogContentRoom _roomContent;


		/*--------------------------------------------------------------
		 * Override
		--------------------------------------------------------------*/
		public override Vector2 GetPlateSize(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			// Example: a 150 by 120 stamp gives 250 by 149. If the emblem texture were 160 tall,
			// the height would become 160.
			var size = GetContentSize(messageInfo) + BASE_SIZE_WITHOUT_CONTENT_DISPLAY;
			size.y = Mathf.Max(size.y, _textureEmblem.height); // エンブレムサイズ以上はサイズ更新
			return size;
		}

		protected override Dictionary<Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType, GuildChatLogContentBase> InitContentList()
		{
			// Five message types each get their own content component, and each component is given
			// the log UI once the map is filled.
			var contentList = new Dictionary<Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType, GuildChatLogContentBase>(5);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.NORMAL, _normalMessageContent);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.STAMP, _stampContent);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.DECK, _deckContent);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.ROOM_MATCH, _roomContent);
			contentList.Add(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.eMessageType.REPLAY, _replayContent);

			foreach (var content in contentList) {
				content.Value.Init(_logUI);
			}

			return contentList;
		}

		protected override void OnClearDisplay()
		{
			// Every part that the before-load and after-load steps set is hidden, so a reused
			// plate shows nothing from its previous message.
			_spriteFrame.gameObject.SetActive(false);
			_textureEmblem.enabled = false;
			_labelUserName.gameObject.SetActive(false);
			_labelSendTime.gameObject.SetActive(false);
			_noticeUI.gameObject.SetActive(false);
		}

		protected override void OnSetDisplayBeforeLoad(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			// Only text carried by the message itself is set here, so it can appear while
			// resources are still loading.
			SetUserDisplay(messageInfo);
		}

		protected override void OnSetDisplayAfterLoad(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			SetUserEmblem(messageInfo.UserInfo.EmblemId);
			SetDisplayFrame(messageInfo);
		}


		/*--------------------------------------------------------------
		 * Private method
		--------------------------------------------------------------*/
		private void SetDisplayFrame(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			_spriteFrame.gameObject.SetActive(true);

			var contentSize = GetContentSize(messageInfo);
			// The frame never shrinks below 48 by 39. For example, content of 30 by 20 gives 48 by
			// 39, while a 150 by 120 stamp keeps its size. Float sizes are truncated to int.
			_spriteFrame.width = Mathf.Max((int)MIN_SIZE_SPRITE_FRAME.x, (int)contentSize.x);
			_spriteFrame.height = Mathf.Max((int)MIN_SIZE_SPRITE_FRAME.y, (int)contentSize.y);
		}

		private void SetUserDisplay(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			_labelUserName.text = messageInfo.UserInfo.Name;
			_labelUserName.gameObject.SetActive(true);

			_labelSendTime.text = messageInfo.GetCreateTimeText();
			_labelSendTime.gameObject.SetActive(true);
		}

		private void SetUserEmblem(long emblemId)
		{
			// The emblem texture is loaded synchronously from its path, and this runs only after
			// the plate's resource wait.
			var emblemPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(emblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M);
			_textureEmblem.enabled = true;
			_textureEmblem.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(emblemPath) as Texture;
		}
	}
}
