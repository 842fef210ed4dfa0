/*
 * Sends the guild leave request with no parameters; Parse returns the base response code and
 * stores nothing.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	public class GuildLeaveTask : BaseTask
	{
		public GuildLeaveTask() : base()
		{
			type = ApiType.Type.GuildLeave;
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
	}
}
