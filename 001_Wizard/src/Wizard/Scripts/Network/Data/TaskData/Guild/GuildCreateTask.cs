/*
 * Creates a guild from a name, activity value and join condition; there is no Parse override, so
 * response handling is left entirely to BaseTask.Parse.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	//ギルド作成
	public class GuildCreateTask : BaseTask
	{
		public GuildCreateTask() : base()
		{
			type = ApiType.Type.GuildCreate;
		}

		public void SetParameter(string name, int activity, int condition)
		{
			var param = new GuildCreateTaskParam();
			param.guild_name = name;
			param.activity = activity;
			param.join_condition = condition;
            Params = param;
		}

		public class GuildCreateTaskParam : BaseParam
		{
			public string guild_name;
			public int activity;
			public int join_condition;
		}
	}
}
