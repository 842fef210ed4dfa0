/*
 * Fetches guild info without parameters and, on DATA_OK, builds GuildInfoData from the whole data
 * object.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// ギルド情報取得API
	/// </summary>
	public class GuildInfoTask : BaseTask
	{
		public GuildInfo GuildInfoData { get; private set; }

		public GuildInfoTask() : base()
		{
			type = ApiType.Type.GuildInfo;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			GuildInfoData = new GuildInfo(ResponseData["data"]);

			return response;
		}
	}
}
