/*
 * Ends sealed deck building. On success it stores the reward card candidates and reward info on
 * SealedData and updates held goods from the response.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 封印戦 / 育成終了
	/// </summary>
	public class SealedFinishTask : BaseTask
	{
		public SealedFinishTask()
		{
			type = ApiType.Type.ArenaSealedFinish;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			JsonData data         = ResponseData["data"];
			SealedData sealedData = Data.ArenaData.SealedData;

			sealedData.SetRewardCardCandidates(data);
			sealedData.SetRewardInfo(data);
			sealedData.UpdateHaveUserGoodsNum(data);
			return status;
		}
	}
}
