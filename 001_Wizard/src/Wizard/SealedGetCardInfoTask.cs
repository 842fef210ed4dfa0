/*
 * Fetches sealed building info and refreshes card info and the deck-completed state on SealedData.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 封印戦 / 育成情報の取得処理
	/// </summary>
	public class SealedGetCardInfoTask : BaseTask
	{
		public SealedGetCardInfoTask()
		{
			type = ApiType.Type.ArenaSealedGetCardInfo;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			JsonData data         = ResponseData["data"];
			SealedData sealedData = Data.ArenaData.SealedData;

			// This call passes false; the select class and top tasks pass true for the same
			// method.
			sealedData.SetSealedCardInfo(data, false);
			sealedData.SetDeckCompleted(data);
			return status;
		}
	}
}
