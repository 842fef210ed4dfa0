/*
 * Sends the gacha-effect skip setting and, on a normal return code, replaces the cached user
 * config with a new UserConfig object.
 */
using System;
using LitJson;

namespace Wizard
{
	public class ConfigUpdateTask : BaseTask
	{
		public ConfigUpdateTask()
		{
			type = ApiType.Type.ConfigUpdate;
		}

		public void SetParameter(int is_skip_gacha_effect)
		{
			var p = new ConfigUpdateTaskParam();
			p.is_skip_gacha_effect = is_skip_gacha_effect;
			Params = p;
		}

		protected override int Parse()
		{
			ReturnCode returnCode = (ReturnCode)base.Parse();
			if (returnCode != ReturnCode.Code_Nomal)
			{
				return (int)returnCode;
			}

			// The new UserConfig is not filled from the response here.
			Data.Load.data.user_config = new UserConfig();

			return (int)returnCode;
		}

		//送信パラメータ
		public class ConfigUpdateTaskParam : BaseParam
		{
			public int is_skip_gacha_effect;
		}

	}
}
