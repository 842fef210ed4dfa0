/*
 * Fetches the store product catalogue from the application server and rebuilds the lookup tables
 * on the PaymentImpl singleton. Parse reads the result code itself instead of calling the base
 * parse and stops on any code other than 1. It then clears the tables and fills them item by item.
 * Most tables are keyed by store product id, but the purchase limit and purchase number text
 * tables are keyed by the server item id. ProductCsvIdList maps store id to server id.
 */
using LitJson;
using System;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// 課金商品一覧
	/// </summary>
	public class PaymentItemListTask : NetworkTask
	{
		//[検索]
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentItemList;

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
			PaymentImpl payment = PaymentImpl.GetInstance();

			// result_code is read straight from data_headers and kept in resultCode for the
			// caller.
			resultCode = ( int )ResponseData["data_headers"]["result_code"];
			if (resultCode != 1) {
				return resultCode;
			}
			JsonData purchaseItems = ResponseData["data"];
			// Clearing happens only after a successful result code, so an error reply leaves the
			// previous catalogue untouched.
			payment.ProductIdList.Clear();
			payment.IdList.Clear();
			payment.ProductNameList.Clear();
			payment.ProductPriceList.Clear();
			payment.ProductTextList.Clear();
			payment.ProductPurchaseLimitList.Clear();
			payment.ProductPurchaseNumberList.Clear();
			// ProductPriceList and FormatProductPriceList are cleared but not refilled by this
			// loop, so this method leaves them empty.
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
				string purchaseLimit = purchaseItem["purchase_limit"].ToString();
				string purchaseItemId = purchaseItem["id"].ToString();
				string imageName = purchaseItem["image_name"].ToString();
				string endTime = purchaseItem["end_time"].ToString();
				string purchaseNumber;

				int specialFlagNull;
				// Any nonzero special_shop_flag counts as true; only 0 gives false.
				if(purchaseItem["special_shop_flag"].ToInt() == 0){ 
					specialFlagNull = 0;
				}else {
					specialFlagNull = 1;
				}
				bool specialFlag = (specialFlagNull != 0);		// 0なら false

				payment.ProductIdList.Add(storeProductId);					// （Androidの購入に必要なGooglePlay情報）
				payment.IdList.Add(purchaseItemId);
				// Dictionary.Add throws on a repeated key, so two items sharing a
				// store_product_id, or an id in the id-keyed tables, stop the parse with the
				// tables partly filled.
				payment.ProductNameList.Add(storeProductId, name);			// （配布タイトル名）
				payment.ProductTextList.Add(storeProductId, text);			// （配布タイトル説明）
				payment.ProductPurchaseLimitList.Add(purchaseItemId, purchaseLimit);
				// int.Parse throws when purchase_limit is not an integer string.
				payment.ProductPurchaseLimitCount.Add(storeProductId, int.Parse(purchaseLimit));
				payment.ProductImageNameList.Add(storeProductId, imageName);
				// Items without number_of_product_purchased get no entry in the two purchase-count
				// tables, so lookups there must check for the key first.
				if(purchaseItem.Keys.Contains("number_of_product_purchased") &&purchaseItem["number_of_product_purchased"] != null)
				{
					purchaseNumber = purchaseItem["number_of_product_purchased"].ToString();
					payment.ProductPurchaseNumberList.Add(purchaseItemId, purchaseNumber);
					payment.ProductCurrentPurchaseCount.Add(storeProductId, int.Parse(purchaseNumber));
				}
				payment.ProductCsvIdList.Add(storeProductId, purchaseItemId);

				payment.ProductIsSpecialShop.Add(storeProductId, specialFlag);	// 値は表示しない
				payment.ProductEndTime.Add(storeProductId,endTime);				// needed to add limited Item data
			}

			return resultCode;
		}




	}
}
