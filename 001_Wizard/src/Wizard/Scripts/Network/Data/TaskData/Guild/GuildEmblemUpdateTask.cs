/*
 * Sets the guild emblem by id and, on DATA_OK, rebuilds DetailInfo from data.guild.detail so the
 * caller gets the guild details the server returns after the change.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// ギルドエンブレム更新
	/// </summary>
	public class GuildEmblemUpdateTask : BaseTask
	{
		public GuildDetailInfo DetailInfo { get; private set; }

		public GuildEmblemUpdateTask() : base()
		{
			type = ApiType.Type.GuildEmblemUpdate;
		}

		public void SetParameter(long emblem_id)
		{
			var param = new GuildEmblemUpdateTaskParam();
			// The id is a long, matching the long emblem ids read by GuildEmblemListTask.
			param.emblem_id = emblem_id;
			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			DetailInfo = new GuildDetailInfo(ResponseData["data"]["guild"]["detail"]);

			return response;
		}

		public class GuildEmblemUpdateTaskParam : BaseParam
		{
			public long emblem_id;
		}
	}
}
