/*
 * Fetches the guild deck log without parameters and splits it into Rotation, Unlimited and
 * PreRotation lists, each parsed by ChatMessageInfo.DeckLogData.ParseDeckDataList from deck_log
 * under the FormatConvertApi key of its format. It also hands data.maintenance_card_list to the
 * data manager.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	//デッキログ
	public class GuildDeckLogTask : BaseTask
	{
		/// <summary>
		/// All three lists stay null until a DATA_OK response is parsed.
		/// </summary>
		public List<ChatMessageInfo.DeckLogData> DeckLogListRotation { get; private set; }

		public List<ChatMessageInfo.DeckLogData> DeckLogListUnlimited { get; private set; }

		public List<ChatMessageInfo.DeckLogData> DeckLogListPreRotation { get; private set; }

		public GuildDeckLogTask() : base()
		{
			type = ApiType.Type.GuildDeckLog;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			var deckLogData = ResponseData["data"]["deck_log"];
			DeckLogListRotation = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogData[Wizard.Data.FormatConvertApi(Format.Rotation).ToString()]);
			DeckLogListUnlimited = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogData[Wizard.Data.FormatConvertApi(Format.Unlimited).ToString()]);
			DeckLogListPreRotation = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogData[Wizard.Data.FormatConvertApi(Format.PreRotation).ToString()]);

			GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);

			return response;
		}
	}
}
