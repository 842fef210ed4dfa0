/*
 * Changes a guild member's role. SetParameter sends the target viewer id and role id, and on
 * DATA_OK Parse keeps the returned data.members JSON unparsed in JsonMemberInfo for the caller to
 * read.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	//ギルド役職変更
	public class GuildChangeRoleTask : BaseTask
	{
		/// <summary>
		/// Null until a DATA_OK response is parsed.
		/// </summary>
		public JsonData JsonMemberInfo { get; private set; }

		public GuildChangeRoleTask() : base()
		{
			type = ApiType.Type.GuildChangeRole;
		}

		public void SetParameter(int viewer_id, int role_id)
		{
			var param = new GuildChangeRoleTaskParam();
			param.target_viewer_id = viewer_id;
			param.role_id = role_id;

			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			JsonMemberInfo = ResponseData["data"]["members"];

			return response;
		}

		public class GuildChangeRoleTaskParam : BaseParam
		{
			public int target_viewer_id;
			public int role_id;
		}
	}
}
