/*
 * Asks the server for the leader skin shop. On a normal result, it builds a SkinPurchaseInfo with
 * one series per leader_skin_list entry and one product per product_info entry. Series and
 * products share ParseSaleInfo for name and prices. An error from base.Parse is returned before
 * anything is read, and PurchaseInfo stays unchanged.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
	/// <summary>
	/// リーダースキン購入画面の情報を取得するTask: the series on sale (leader_skin_list), each with
	/// the price of the whole set and its skins (product_info), in the form of the sleeve shop's
	/// answer.
	/// </summary>
	public class SkinPurchaseInfoTask : BaseTask
	{
		public SkinPurchaseInfoTask()
		{
			type = ApiType.Type.SkinInfo;
		}

		public SkinPurchaseInfo PurchaseInfo { get; private set; }

		public void SetParameter()
		{
			// The request carries no fields beyond the base parameters.
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ResultNo.Normal)
			{
				return ret;
			}
			// A fresh object is made on each parse, so a repeated request doesn't append to the
			// last result.
			PurchaseInfo = new SkinPurchaseInfo();
			JsonData seriesList = ResponseData["data"]["leader_skin_list"];
			for (int i = 0; i < seriesList.Count; i++)
			{
				var series = new SkinSeriesPurchaseInfo();
				series.series_id = seriesList[i]["series_id"].ToInt();
				series.saleInfo = ParseSaleInfo(seriesList[i]);
				JsonData products = seriesList[i]["product_info"];
				for (int k = 0; k < products.Count; k++)
				{
					var product = new SkinProductInfo();
					product.product_id = products[k]["product_id"].ToInt();
					product.leader_skin_id = products[k]["leader_skin_id"].ToInt();
					product.description = products[k].GetStringOrEmpty("description");
					product.cv_name = products[k].GetStringOrEmpty("cv_name");
					// is_purchased_product is optional and false when absent.
					product.is_purchased = products[k].Keys.Contains("is_purchased_product") && products[k]["is_purchased_product"].ToBoolean();
					product.saleInfo = ParseSaleInfo(products[k]);
					series.productList.Add(product);
				}
				PurchaseInfo.seriesList.Add(series);
			}
			return ret;
		}

		/// <summary>名前と値段。値段が無い払い方では売らず、どちらも0以下なら無料</summary>
		private static ShopCommonSaleInfo ParseSaleInfo(JsonData data)
		{
			var saleInfo = new ShopCommonSaleInfo();
			saleInfo.name = data.GetStringOrEmpty("name");
			if (data.Keys.Contains("price_crystal"))
			{
				saleInfo.costCrystal = data["price_crystal"].ToInt();
			}
			if (data.Keys.Contains("price_rupy"))
			{
				saleInfo.costRupy = data["price_rupy"].ToInt();
			}
			// Example: price_crystal 0 and price_rupy 0 make the item free, while price_crystal 0
			// with price_rupy 100 does not.
			saleInfo.isFree = saleInfo.costCrystal <= 0 && saleInfo.costRupy <= 0;
			return saleInfo;
		}
	}
}
