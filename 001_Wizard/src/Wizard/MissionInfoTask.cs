namespace Wizard
{
	/// <summary>
	/// Fetches the player's missions; the answer replaces the cached mission info.
	/// </summary>
	public class MissionInfoTask : BaseTask
	{
		public MissionInfoTask()
		{
			type = ApiType.Type.MissionInfo;
		}

		public void SetParameter()
		{
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultNo.Normal)
			{
				return result;
			}

			// ミッション情報の更新
			Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);

			return result;
		}
	}
}
