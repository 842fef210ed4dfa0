using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	/// <summary>
	/// ビルドデッキ購入API: buys one build deck with the chosen currency. The goods received are
	/// added to the player's; the rewards of the series that this purchase earned are kept in
	/// _seriesRewardList.
	/// </summary>
	public class BuildDeckBuyTask : BaseTask
	{
		//今回の購入で得たシリーズ報酬
		public List<ShopCommonRewardInfo> _seriesRewardList = new List<ShopCommonRewardInfo>();

		public BuildDeckBuyTask()
		{
			type = ApiType.Type.BuildDeckBuy;
		}

		public void SetParameter(int productId, ShopCommonUtility.SalesType salesType)
		{
			var param = new BuildDeckBuyTaskParam();
			param.product_id = productId;
			param.sales_type = (int)salesType;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultNo.Normal)
			{
				return result;
			}

			JsonData data = ResponseData["data"];
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);

			_seriesRewardList.Clear();
			if (data.Keys.Contains("series_reward_list"))
			{
				JsonData rewards = data["series_reward_list"];
				for (int i = 0; i < rewards.Count; i++)
				{
					var reward = new ShopCommonRewardInfo();
					reward.Type = rewards[i]["reward_type"].ToInt();
					reward.UserGoodsId = rewards[i]["reward_detail_id"].ToLong();
					reward.Num = rewards[i]["reward_number"].ToInt();
					_seriesRewardList.Add(reward);
				}
			}
			return result;
		}

		public class BuildDeckBuyTaskParam : BaseParam
		{
			public int product_id;
			public int sales_type;
		}
	}
}
