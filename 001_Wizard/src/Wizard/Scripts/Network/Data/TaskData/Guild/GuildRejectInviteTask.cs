/*
 * Rejects a guild invitation by invite id; Parse returns the base response code and reads nothing
 * back.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	//ギルド招待拒否API
	public class GuildRejectInviteTask : BaseTask
	{
		public GuildRejectInviteTask() : base()
		{
			type = ApiType.Type.GuildRejectInvite;
		}

		public void SetParameter(int inviteId)
		{
			var param = new GuildRejectInviteTaskParam();
			// Same parameter shape as GuildCancelInviteTask's, so only the ApiType set in the
			// constructor selects the request.
			param.invite_id = inviteId;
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

		public class GuildRejectInviteTaskParam : BaseParam
		{
			public int invite_id;
		}
	}
}
