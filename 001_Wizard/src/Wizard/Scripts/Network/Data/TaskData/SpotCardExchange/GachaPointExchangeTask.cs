/*
 * Exchanges gacha points for a card, given the card id and the parent gacha id; on DATA_OK the
 * returned data.reward_list is passed to PlayerStaticData.UpdateHaveUserGoodsNumByJsonData.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.SpotCardExchange
{
	/// <summary>
	/// ポイント交換API
	/// </summary>
	public class GachaPointExchangeTask : BaseTask
	{
		public GachaPointExchangeTask() : base()
		{
			type = ApiType.Type.GachaPointExchange;
		}

		public void SetParameter(int cardId, int parentGachaId)
		{
			var param = new GachaPointExchangeTaskParam();
			param.card_id = cardId;
			param.parent_gacha_id = parentGachaId;
			Params = param;
		}

		protected override int Parse()
		{
			int response = base.Parse();
			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			// Skipped on any other response code, so nothing is updated after a failed exchange.
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

			return response;
		}

		public class GachaPointExchangeTaskParam : BaseParam
		{
			public int card_id;
			public int parent_gacha_id;
		}
	}
}
