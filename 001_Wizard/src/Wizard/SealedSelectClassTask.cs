/*
 * Selects a sealed class. On success it updates held goods, stores the class, and loads gacha card
 * and supply info, card info and deck completion into SealedData.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 封印戦 / 職業選択
	/// </summary>
	public class SealedSelectClassTask : BaseTask
	{
		public SealedSelectClassTask(int classId)
		{
			type = ApiType.Type.ArenaSealedSelectClass;
			Params = new Param(classId);
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			JsonData data         = ResponseData["data"];
			SealedData sealedData = Data.ArenaData.SealedData;

			sealedData.UpdateHaveUserGoodsNum(data);
			// The stored class ID is the one sent, read back by casting Params to Param, not a
			// value from the response.
			sealedData.SetSelectedClassId((Params as Param).class_id);
			sealedData.SetGachaCardInfo(data);
			sealedData.SetGachaSupplyInfo(data);
			sealedData.SetSealedCardInfo(data, true);
			sealedData.SetDeckCompleted(data);
			return status;
		}

		public class Param : BaseParam
		{
			public int class_id;

			public Param(int classId)
			{
				class_id = classId;
			}
		}
	}
}
