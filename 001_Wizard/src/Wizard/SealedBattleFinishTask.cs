/*
 * Parses the sealed battle finish response into a new Finish object stored on
 * Data.ArenaBattleFinish. Parsing stops early on an effective error code or when response data is
 * missing.
 */
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard
{
	/// <summary>
	/// 封印戦 / 対戦終了.
	/// </summary>
	public class SealedBattleFinishTask : FinishTaskBase
	{
		public SealedBattleFinishTask()
		{
			type = ApiType.Type.ArenaSealedBattleFinish;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if(IsEffectiveErrorCode(status) == true) return status;
			if(IsResponseDataExist(ResponseData) == false) return status;

			Finish finish = new Finish();
			// The new object is stored first, and the processing step then fills finish.data.
			Data.ArenaBattleFinish = finish;
			new BattleFinishResponsProcessing().Processing(ResponseData, finish.data);
			return status;
		}
	}
}
