/*
 * Posts a deck to guild chat by deck format and deck number, sent through GuildChatDeckTaskParam;
 * Parse returns the base response code without reading data.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	//ギルドチャットでデッキを公開
	public class GuildChatDeckTask : BaseTask
	{
		public GuildChatDeckTask() : base()
		{
			type = ApiType.Type.GuildChatDeck;
		}

		/// <summary>
		/// Both ints are copied to the param unchanged, with no range check.
		/// </summary>
		public void SetParameter(int deckFormat, int deckNo)
		{
			var param = new GuildChatDeckTaskParam();
			param.deck_format = deckFormat;
			param.deck_no = deckNo;

			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			return response;
		}

		public class GuildChatDeckTaskParam : BaseParam
		{
			public GuildChatDeckTaskParam()
			{
			}

			public int deck_format { get; set; }
			public int deck_no { get; set; }
		}
	}
}
