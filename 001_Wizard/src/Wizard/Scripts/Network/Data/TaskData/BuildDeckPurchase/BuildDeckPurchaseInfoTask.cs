/*
 * Loads the build deck shop catalog into Data.BuildDeckPurchaseInfo.seriesList. Each series in the
 * response must exist in the master BuildDeckSeriesIdDic. Its products are combined with master
 * text and card lists into BuildDeckProductInfo entries carrying sale and reward details, and its
 * purchase-count rewards each get a numbered label. The list is cleared first, so it holds only
 * the latest successful response.
 */
using Wizard;
using LitJson;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	/// <summary>
	/// ビルドデッキ購入情報取得API
	/// </summary>
	public class BuildDeckPurchaseInfoTask: BaseTask
	{
		public BuildDeckPurchaseInfoTask()
		{
			this.type = ApiType.Type.BuildDeckInfo;
		}

		public class BuildDeckPurchaseInfoTaskParam : BaseParam
		{
		}

		/// <summary>
		/// The request carries no fields, but this call still assigns a parameter object to Params.
		/// </summary>
		public void SetParameter()
		{
			BuildDeckPurchaseInfoTaskParam param = new BuildDeckPurchaseInfoTaskParam();
			this.Params = param;
		}

		protected override int Parse()
		{
			int errorCode = base.Parse();
			if (errorCode != 1)
			{
				return errorCode;
			}

            // Clearing happens only after result code 1, so a failed request leaves the previous
            // catalog in place.
            Wizard.Data.BuildDeckPurchaseInfo.seriesList.Clear();

            JsonData data = this.ResponseData["data"];
            for (int i = 0; i < data.Count; i++)
            {
                // A series missing from the master data is skipped entirely, together with its
                // products and rewards.
                int seriesId = data[i]["series_id"].ToInt();
                // セリーズIDのチェック
                if (!Wizard.Data.Master.BuildDeckSeriesIdDic.ContainsKey(seriesId)) { continue; }

                BuildDeckSeriesPurchaseInfo seriesPurchaseInfo = new BuildDeckSeriesPurchaseInfo();
                seriesPurchaseInfo._seriesId = seriesId;
                seriesPurchaseInfo._introduction = Wizard.Data.Master.BuildDeckSeriesIdDic[seriesPurchaseInfo._seriesId].Introduction;
                seriesPurchaseInfo._isNew = data[i]["is_new"].ToBoolean();
                JsonData productsData = data[i]["products"];
                for (int j = 0; j < productsData.Count; j++)
                {
                    BuildDeckProductInfo purchaseInfo = new BuildDeckProductInfo();
                    purchaseInfo.product_id = productsData[j]["product_id"].ToInt();
                    purchaseInfo.leader_id = productsData[j]["leader_id"].ToInt();
                    purchaseInfo.deck_code = productsData[j]["deck_code"].ToString();
                    purchaseInfo.featured_card_id = productsData[j]["featured_card_id"].ToInt();
                    purchaseInfo.purchase_num_max = productsData[j]["purchase_num_max"].ToInt();
                    purchaseInfo.purchase_num_current = productsData[j]["purchase_num_current"].ToInt();
                    purchaseInfo.is_first_price = productsData[j]["is_first_price"].ToBoolean();

                    // 商品情報のセット
                    ShopCommonSaleInfo saleInfo = new ShopCommonSaleInfo();

                    string nameTextId = productsData[j]["product_name"].ToString();
                    // The server sends a text ID, and the display name comes from the master text
                    // lookup.
                    saleInfo.name = Wizard.Data.Master.GetBuildDeckProductText(nameTextId);

                    // The product ID, as a string, also serves as the sale info path.
                    saleInfo.path = productsData[j]["product_id"].ToString();
                    
                    // Each price is assigned only when its key is present in the product.
                    if (productsData[j].Keys.Contains("price_crystal"))
                    {
                        saleInfo.costCrystal = productsData[j]["price_crystal"].ToInt();
                    }
                    if (productsData[j].Keys.Contains("price_rupy"))
                    {
                        saleInfo.costRupy = productsData[j]["price_rupy"].ToInt();
                    }
                    // Free needs both prices to pass the null checks and neither to be above 0.
                    // For example, price_crystal 0 with price_rupy 0 gives isFree true, while
                    // price_crystal 100 gives false.
                    if (saleInfo.costCrystal != null
                        && saleInfo.costRupy != null
                        && saleInfo.costCrystal <= 0
                        && saleInfo.costRupy <= 0)
                    {
                        saleInfo.isFree = true;
                    }
                    else
                    {
                        saleInfo.isFree = false;
                    }
                    purchaseInfo.saleInfo = saleInfo;
                    // Product rewards are copied in response order, with the detail ID read as a
                    // long.
                    JsonData rewardData = productsData[j]["rewards"];
                    for (int k = 0; k < rewardData.Count; k++)
                    {
                        ShopCommonRewardInfo rewardInfo = new ShopCommonRewardInfo();
                        rewardInfo.Type = rewardData[k]["reward_type"].ToInt();
                        rewardInfo.UserGoodsId = rewardData[k]["reward_detail_id"].ToLong();
                        rewardInfo.Num = rewardData[k]["reward_number"].ToInt();
                        purchaseInfo.rewardInfoList.Add(rewardInfo);
                    }

                    // サーバー情報には無い、カード情報をセット
                    if (!Wizard.Data.Master.BuildDeckCardListDic.ContainsKey(purchaseInfo.product_id)) { continue; }
                    // Cards are copied from master data for this product ID, in master list order.
                    for (int idx = 0; idx < Wizard.Data.Master.BuildDeckCardListDic[purchaseInfo.product_id].Count; idx++)
                    {
                        purchaseInfo.cardList.Add(Wizard.Data.Master.BuildDeckCardListDic[purchaseInfo.product_id][idx]);
                    }

                    // A product with no BuildDeckCardListDic entry hits the continue above and is
                    // never added, even though its sale and reward info were already built.
                    seriesPurchaseInfo.productList.Add(purchaseInfo);
                }

                // 商品の購入報酬をパース
                JsonData seriesRewardData = data[i]["series_rewards"];
                for (int j = 0; j < seriesRewardData.Count; j++)
                {
                    PurchaseRewardInfo rewardInfo = new PurchaseRewardInfo();
                    JsonData jsonReward = seriesRewardData[j];
                    // Labels are 1-based: the first series reward uses Shop_BuildDeckRewardNum_1,
                    // the second uses _2, and so on.
                    string textResouceid = string.Format("Shop_BuildDeckRewardNum_{0}", (j + 1).ToString());
                    rewardInfo.PurchaseNthText = Wizard.Data.SystemText.Get(textResouceid);
                    for (int k = 0; k < jsonReward["reward_list"].Count; k++)
                    {
                        ShopCommonRewardInfo it = new ShopCommonRewardInfo();
                        it.Type = jsonReward["reward_list"][k]["reward_type"].ToInt();
                        it.UserGoodsId = jsonReward["reward_list"][k]["reward_detail_id"].ToLong();
                        it.Num = jsonReward["reward_list"][k]["reward_number"].ToInt();
                        rewardInfo.RewardInfoList.Add(it);
                    }
                    rewardInfo.IsGet = seriesRewardData[j]["is_get"].ToBoolean();

                    seriesPurchaseInfo.SeriesRewardList.Add(rewardInfo);
                }

                // The series is added even when all of its products were skipped.
                Wizard.Data.BuildDeckPurchaseInfo.seriesList.Add(seriesPurchaseInfo);
            }

            return errorCode;
		}
	}
}
