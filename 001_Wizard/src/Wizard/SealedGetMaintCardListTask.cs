/*
 * Fetches the sealed maintenance card list and hands the data manager a flat array with three IDs
 * per listed card.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 封印戦 / メンテカード一覧取得処理
	/// </summary>
	public class SealedGetMaintCardListTask : BaseTask
	{
		public SealedGetMaintCardListTask()
		{
			type = ApiType.Type.ArenaSealedGetMaintCardList;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			JsonData maintCardList = ResponseData["data"]["maintenance_card_list"];
			int length = maintCardList.Count;
			// Each card yields its original ID plus its two sealed forms from
			// ConvertToSealedCardId with false and true, so 2 cards give an array of 6. An empty
			// list produces null rather than an empty array, and that null is what gets passed on.
			int[] cardIds = length <= 0 ? null : new int[length * 3];
			int writeIndex = 0;
			for( int i = 0; i < length; i++ )
			{
				int cardId = maintCardList[i]["card_id"].ToInt();
				cardIds[writeIndex ++] = cardId;
				cardIds[writeIndex ++] = SealedData.ConvertToSealedCardId(cardId, false);
				cardIds[writeIndex ++] = SealedData.ConvertToSealedCardId(cardId, true);
			}

			GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds( cardIds );
			
			return status;
		}
	}
}
