/*
 * Sends a guild invitation to a viewer id; Parse returns the base response code and reads nothing
 * back.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// ギルド招待お対応
	/// </summary>
	public class GuildInviteTask : BaseTask
	{
		public GuildInviteTask() : base()
		{
			type = ApiType.Type.GuildInvite;
		}

		public void SetParameter(int viewer_id)
		{
			var param = new GuildInviteTaskParam();
			param.invited_viewer_id = viewer_id;
			// The invite message is always sent as an empty string, since SetParameter takes no
			// message argument.
			param.invite_message = string.Empty;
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

		public class GuildInviteTaskParam : BaseParam
		{
			public int invited_viewer_id;
			public string invite_message;
		}
	}
}
