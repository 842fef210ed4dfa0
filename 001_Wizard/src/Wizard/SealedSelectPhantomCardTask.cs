/*
 * Picks a phantom card for the sealed tentative deck and, on success, updates reward info and held
 * goods on SealedData.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 封印戦 / 幻影カード仮デッキ選択
	/// </summary>
	public class SealedSelectPhantomCardTask : BaseTask
	{
		public SealedSelectPhantomCardTask(int selectCardId)
		{
			type = ApiType.Type.ArenaSealedSelectPhantomCard;
			// IsRetired is read through .Value when the task is constructed, so the retire flag
			// sent is the one held at that moment.
			Params = new Param(selectCardId, Data.ArenaData.SealedData.IsRetired.Value);
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			JsonData data         = ResponseData["data"];
			SealedData sealedData = Data.ArenaData.SealedData;
			
			sealedData.SetRewardInfo(data);
			sealedData.UpdateHaveUserGoodsNum(data);
			return status;
		}

		public class Param : BaseParam
		{
			public int select_card_id;
			public bool is_retire;

			public Param(int selectCardId, bool isRetire)
			{
				select_card_id = selectCardId;
				is_retire      = isRetire;
			}
		}
	}
}
