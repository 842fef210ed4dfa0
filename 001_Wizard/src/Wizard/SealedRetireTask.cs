/*
 * Retires from a sealed run. On success SealedData is marked retired, then reward candidates,
 * reward info and held goods are updated from the response.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 封印戦 / リタイア
	/// </summary>
	public class SealedRetireTask : BaseTask
	{
		public SealedRetireTask()
		{
			type = ApiType.Type.ArenaSealedRetire;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			JsonData data         = ResponseData["data"];
			SealedData sealedData = Data.ArenaData.SealedData;

			sealedData.SetRetired(true);
			sealedData.SetRewardCardCandidates(data);
			sealedData.SetRewardInfo(data);
			sealedData.UpdateHaveUserGoodsNum(data);
			return status;
		}
	}
}
