/*
 * Cancels a guild join request with no parameters of its own; Parse returns the base response code
 * and reads nothing back.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// ギルド参加リクエスト取り消しAPI
	/// </summary>
	public class GuildJoinRequestCancelTask : BaseTask
	{
		public GuildJoinRequestCancelTask() : base()
		{
			type = ApiType.Type.GuildJoinRequestCancel;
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
