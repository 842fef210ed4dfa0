/*
 * Deletes a deck posted to guild chat, identified by deck format and message id. On success it
 * reads back the deck log for three formats into the list properties and hands the maintenance
 * card list to the data manager obtained from GameMgr.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	//ギルドチャットの公開デッキ削除
	public class GuildChatDeleteGuildDeck : BaseTask
	{
		public List<ChatMessageInfo.DeckLogData> DeckLogListRotation { get; private set; }
		public List<ChatMessageInfo.DeckLogData> DeckLogListUnlimited { get; private set; }
		public List<ChatMessageInfo.DeckLogData> DeckLogListPreRotation { get; private set; }

		public GuildChatDeleteGuildDeck() : base()
		{
			type = ApiType.Type.GuildChatDeleteGuildDeck;
		}

		public void SetParameter(int deckFormat, int messageId)
		{
			// This nested GuildChatDeckTaskParam is a separate type from the one in
			// GuildChatDeckTask and carries message_id instead of deck_no.
			var param = new GuildChatDeckTaskParam();
			param.deck_format = deckFormat;
			param.message_id = messageId;

			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			var deckLogData = ResponseData["data"]["deck_log"];
			// Each list is looked up in deck_log under the string form of FormatConvertApi for its
			// format, so a key mismatch there affects only that one list.
			DeckLogListRotation = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogData[Wizard.Data.FormatConvertApi(Format.Rotation).ToString()]);
			DeckLogListUnlimited = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogData[Wizard.Data.FormatConvertApi(Format.Unlimited).ToString()]);
			DeckLogListPreRotation = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogData[Wizard.Data.FormatConvertApi(Format.PreRotation).ToString()]);

			GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);

			return response;
		}

		public class GuildChatDeckTaskParam : BaseParam
		{
			public GuildChatDeckTaskParam()
			{
			}

			public int deck_format { get; set; }
			public int message_id { get; set; }
		}
	}
}
