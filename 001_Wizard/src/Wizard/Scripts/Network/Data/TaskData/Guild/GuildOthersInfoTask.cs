/*
 * Fetches a guild's details by guild id and, on DATA_OK, builds GuildInfo from data.guild.detail.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// ギルド情報取得API
	/// </summary>
	public class GuildOthersInfoTask : BaseTask
	{
		/// <summary>
		/// A public field, not a property, so callers can overwrite it; null until a DATA_OK parse.
		/// </summary>
		public GuildDetailInfo GuildInfo;

		public GuildOthersInfoTask() : base()
		{
			type = ApiType.Type.GuildOthersInfo;
		}

		public void SetParameter(int guild_id)
		{
			var param = new GuildOthersInfoTaskParam();
			param.guild_id = guild_id;
			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			GuildInfo = new GuildDetailInfo(ResponseData["data"]["guild"]["detail"]);

			return response;
		}

		public class GuildOthersInfoTaskParam : BaseParam
		{
			public int guild_id;
		}
	}
}
