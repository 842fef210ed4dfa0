/*
 * Sends the guild breakup request; Parse only passes on the base response code and reads no data
 * from the response.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	public class GuildBreakupTask : BaseTask
	{
		public GuildBreakupTask() : base()
		{
			type = ApiType.Type.GuildBreakup;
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
