/*
 * Joins a guild by id, with a flag saying whether the join comes from an invitation, and on
 * DATA_OK reads the resulting guild status.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// ギルド参加API
	/// </summary>
	public class GuildJoinTask : BaseTask
	{
		public GuildJoinTask()
			: base()
		{
			type = ApiType.Type.GuildJoin;
		}

		public GuildInfo.eGUILD_STATUS GuildStatus { get; private set; }

		public void SetParameter(int guild_id, bool isInvite)
		{
			var param = new GuildJoinTaskParam();
			param.guild_id = guild_id;
			param.from_invite = isInvite;
			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			// The int is cast straight to eGUILD_STATUS, so a value with no named member still
			// becomes an enum value without an error.
			GuildStatus = (GuildInfo.eGUILD_STATUS)ResponseData["data"]["guild_status"].ToInt();
			return response;
		}

		public class GuildJoinTaskParam : BaseParam
		{
			public int guild_id;
			public bool from_invite;
		}
	}
}
