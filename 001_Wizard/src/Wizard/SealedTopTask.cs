/*
 * Loads the sealed top screen data into SealedData from a single data object: entry and class
 * info, card info with the true flag, deck completion, and battle results.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 封印戦 / トップ
	/// </summary>
	public class SealedTopTask : BaseTask
	{
		public SealedTopTask()
		{
			type = ApiType.Type.ArenaSealedTop;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			JsonData data = ResponseData["data"];
			SealedData sealedData = Data.ArenaData.SealedData;

			sealedData.SetEntryInfo( data );
			sealedData.SetClassInfo(data);
			sealedData.SetSealedCardInfo(data, true);
			sealedData.SetDeckCompleted(data);
			sealedData.SetBattleResultInfo(data);
			return status;
		}
	}
}
