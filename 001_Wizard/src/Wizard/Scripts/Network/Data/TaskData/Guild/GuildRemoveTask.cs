/*
 * Removes a member from the guild by viewer id, sent as remove_viewer_id; Parse returns the base
 * response code and reads nothing from the response.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	public class GuildRemoveTask : BaseTask
	{
		public GuildRemoveTask() : base()
		{
			type = ApiType.Type.GuildRemove;
		}

		public void SetParameter(int viewer_id)
		{
			var param = new GuildRemoveTaskParam();
			param.remove_viewer_id = viewer_id;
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

		public class GuildRemoveTaskParam : BaseParam
		{
			public int remove_viewer_id;
		}
	}
}
