/*
 * Requests a battle replay from guild chat by battle id, sent as a long; Parse returns the base
 * response code and stores nothing from the response.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	//ギルドチャットのバトルリプレイ
	public class GuildChatReplayTask : BaseTask
	{
		public GuildChatReplayTask() : base()
		{
			type = ApiType.Type.GuildChatReplay;
		}

		public void SetParameter(long battleId)
		{
			var param = new GuildChatReplayTaskParam();
			param.battle_id = battleId;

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

		public class GuildChatReplayTaskParam : BaseParam
		{
			public GuildChatReplayTaskParam()
			{
			}

			public long battle_id { get; set; }
		}
	}
}
