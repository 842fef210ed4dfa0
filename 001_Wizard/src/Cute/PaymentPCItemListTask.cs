/*
 * Fetches the PC product catalogue and rebuilds the lookup tables on the PaymentPC singleton. It
 * reads result_code directly and stops unless it is 1. It then clears thirteen tables and adds one
 * entry per item to each of them. Here the price comes from the server and fills both the raw and
 * the formatted price tables. The current purchase count is read from purchase_num_current for
 * every item.
 */
using LitJson;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// 課金商品一覧
	/// </summary>
	public class PaymentPCItemListTask : NetworkTask
	{
		//[検索]
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentPCItemList;

		//[プロパティ]
		public override string Url
		{
			get
			{
				// Urlの取得
				string url = string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[apiType]);
				return url;
			}
		}

		protected override int Parse ()
		{
			PaymentPC payment = PaymentPC.GetInstance();
			
			resultCode = ( int )ResponseData["data_headers"]["result_code"];
			if (resultCode != 1) {
				return resultCode;
			}
			JsonData purchaseItems = ResponseData["data"];
			// Clearing happens only after a successful result code, so an error reply keeps the
			// previous catalogue.
			payment.ProductIdList.Clear();
			payment.IdList.Clear();
			payment.ProductNameList.Clear();
			payment.ProductPriceList.Clear();
			payment.ProductTextList.Clear();
			payment.ProductPurchaseLimitList.Clear();
			payment.FormatProductPriceList.Clear();
			payment.ProductCsvIdList.Clear();
			payment.ProductImageNameList.Clear();
			payment.ProductIsSpecialShop.Clear();
			payment.ProductCurrentPurchaseCount.Clear();
			payment.ProductPurchaseLimitCount.Clear();
			payment.ProductEndTime.Clear();
			
			for (int i = 0; i < purchaseItems.Count; i++) {
				JsonData purchaseItem = purchaseItems[i];
				string storeProductId = purchaseItem["store_product_id"].ToString();
				string name = purchaseItem["name"].ToString();
				string text = purchaseItem["text"].ToString();
				// The price string is stored as received, with no formatting, in both price
				// tables.
				string price = purchaseItem["price"].ToString();
				string purchaseLimit = purchaseItem["purchase_limit"].ToString();
				string purchaseItemId = purchaseItem["id"].ToString();
				string imageName = purchaseItem["image_name"].ToString();
				string endTime = purchaseItem["end_time"].ToString();

				int specialFlagNull;
				if(purchaseItem["special_shop_flag"].ToInt() == 0){ 
					specialFlagNull = 0;
				}else {
					specialFlagNull = 1;
				}
				bool specialFlag = (specialFlagNull != 0);		// 0なら false
				// The current count is read for every item with no key check, so each item in the
				// reply must carry purchase_num_current.
				int purchaseNumNow = purchaseItem["purchase_num_current"].ToInt();

				// Add throws on a repeated store_product_id or id, leaving the tables partly
				// filled.
				payment.ProductIdList.Add(storeProductId);
				payment.IdList.Add(purchaseItemId);
				payment.ProductNameList.Add(storeProductId, name);
				payment.ProductPriceList.Add(storeProductId, price);
				payment.FormatProductPriceList.Add(storeProductId, price);
				payment.ProductTextList.Add(storeProductId, text);
				payment.ProductPurchaseLimitList.Add(purchaseItemId, purchaseLimit);
				payment.ProductCsvIdList.Add(storeProductId, purchaseItemId);
				payment.ProductImageNameList.Add(storeProductId, imageName);
				payment.ProductIsSpecialShop.Add(storeProductId, specialFlag);	// 値は表示しない
				payment.ProductCurrentPurchaseCount.Add(storeProductId, purchaseNumNow);
				// int.Parse throws when purchase_limit is not an integer string.
				payment.ProductPurchaseLimitCount.Add(storeProductId, int.Parse(purchaseLimit));
				payment.ProductEndTime.Add(storeProductId, endTime);
			}
			return resultCode;
		}
	}
}
