/*
 * Accepts the guild join request of the given viewer id; Parse returns the base response code and
 * reads nothing from the response.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	//ギルド参加リクエスト承認
	public class GuildJoinRequestAcceptTask : BaseTask
	{
		public GuildJoinRequestAcceptTask() : base()
		{
			type = ApiType.Type.GuildJoinRequestAccept;
		}

		public void SetParameter(int viewer_id)
		{
			var param = new GuildJoinRequestAcceptTaskParam();
			// Only the requester's viewer id is sent; no guild id is included.
			param.request_viewer_id = viewer_id;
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

		public class GuildJoinRequestAcceptTaskParam : BaseParam
		{
			public int request_viewer_id;
		}
	}
}
