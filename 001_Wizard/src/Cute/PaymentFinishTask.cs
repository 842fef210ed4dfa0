/*
 * Reports a completed store purchase to the application server and applies the server's reply to
 * the client. SetParameter copies the currency and price from the store SKU data, and the order id
 * from the purchase, into a PaymentFinishParams body. Parse runs after the base class has read the
 * response. It branches on whether the server reports a first-time grant and whether the product
 * is a Google reward. It then records the purchase-count data and, for non-reward products,
 * overwrites the cached crystal counts and refreshes any open screens that show them.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// 課金終了通知
	/// </summary>
	public class PaymentFinishTask : NetworkTask
	{
		//[検索]
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentFinish;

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

		/// <summary>
		/// パラメータのセット
		/// </summary>
		/// <param name="purchase">購入情報</param>
		/// <param name="skuInfo">SKU情報</param>
        public void SetParameter(PaymentPurchase purchase, PaymentSkuInfo skuInfo)
        {
            // A missing SKU or an empty price or currency code logs a trace and returns before a
            // body is built, so Params keeps whatever it held before this call.
            if(skuInfo == null || string.IsNullOrEmpty(skuInfo.price) || string.IsNullOrEmpty(skuInfo.currencyCode))
            {
				Wizard.LocalLog.AccumulateTraceLog("Failed to get skuinfo from StoreAPI(必要なアイテム情報をStoreAPIから取得できていません：skuInfo)");
                return;
            }
            var param = new PaymentFinishParams();
            param.payment.currency_code = skuInfo.currencyCode;
            param.payment.price = skuInfo.price;
            // purchase is dereferenced without a check, so the caller must pass a non-null
            // purchase once skuInfo has passed the guard.
            param.payment.order_id = purchase.getOrderId();

            Params = param;
        }

		protected override int Parse()
		{
			// The base parse yields the server result code; any value other than 1 is returned
			// untouched and none of the client state below is changed.
			int result = base.Parse();
			if(result != 1){
				return result;
			}
			// Any exception in this block, such as a missing key or a failed dictionary lookup, is
			// caught and only logged, so Parse still returns the success code.
			try{
				if(ResponseData["data"].Count > 0)
				{
					PaymentImpl paymentIns			= PaymentImpl.GetInstance();
					string product_id				= ResponseData["data"]["product_id"].ToString();
					// first_time separates a new grant, which shows the reward message or purchase
					// result, from a repeated notification, which only shows the second popup and
					// only for non-reward products.
					if(ResponseData["data"]["first_time"].ToBoolean())
					{
						if(paymentIns.isGoogleReward(product_id)){
							paymentIns.StartCoroutine(paymentIns.paymentUI.GooglePlayPointRewardFinished(ResponseData["data"]["google_reward_get_message"].ToString()));
							Wizard.Data.MyPage.data.unread_mail_count 	= ResponseData["data"]["unread_present_count"].ToInt();
							MyPageMenu.Instance.HomeMenu.SetUnreadGiftCount(Wizard.Data.MyPage.data.unread_mail_count);
						}else{
							// Earned crystals are the after totals minus the before totals, free
							// and paid together: after_free 120, after 50, before 40 and
							// before_free 100 give 170 minus 140, so earned is 30 and current is
							// 170.
							int earned_crystal			= ResponseData["data"]["after_free_crystal"].ToInt() + ResponseData["data"]["after_crystal"].ToInt() - ResponseData["data"]["before_crystal"].ToInt() - ResponseData["data"]["before_free_crystal"].ToInt();
							int current_crystal			= ResponseData["data"]["after_free_crystal"].ToInt() + ResponseData["data"]["after_crystal"].ToInt();
							double price				= 0;
							// TryParse leaves price at 0 when the cached price string is not a
							// number; the dictionary lookup itself throws if product_id is absent,
							// and the catch below absorbs that.
							double.TryParse(paymentIns.ProductPriceList[product_id], out price);
							FoxManager.PaymentEvent(price, paymentIns.StoreProductCurrencyCode, ResponseData["data"]["order_id"].ToString(), paymentIns.ProductNameList[product_id], product_id);
							paymentIns.TryToShowBuyResultPopUp(earned_crystal,current_crystal);
						}
					}else{
						if(!paymentIns.isGoogleReward(product_id))
							paymentIns.TryToShowBuyResultPopUpSecond();
					}
					// Without purchased_times_data, the last-payment fields are reset to 0 and
					// null so that values from an earlier purchase do not carry over.
					if(ResponseData["data"].Keys.Contains("purchased_times_data")&&ResponseData["data"]["purchased_times_data"] != null){
						Wizard.Data.Load.data.user_crystal_count._lastPaymentItemBuyNumber	= ResponseData["data"]["purchased_times_data"]["number_of_product_purchased"].ToInt();
						if(ResponseData["data"]["purchased_times_data"].Keys.Contains("csv_data_id")){
							Wizard.Data.Load.data.user_crystal_count._lastPaymentId			= ResponseData["data"]["purchased_times_data"]["csv_data_id"].ToString();
						}
					}else{
						Wizard.Data.Load.data.user_crystal_count._lastPaymentItemBuyNumber	= 0;
						Wizard.Data.Load.data.user_crystal_count._lastPaymentId				= null;
					}
					// Google reward products leave the cached crystal counts unchanged. For other
					// products the counts are replaced by the server's after values, not adjusted
					// by a delta.
					if(!paymentIns.isGoogleReward(product_id)){
						Wizard.Data.Load.data.user_crystal_count.total_crystal		= ResponseData["data"]["after_free_crystal"].ToInt() + ResponseData["data"]["after_crystal"].ToInt();
						Wizard.Data.Load.data.user_crystal_count.free_crystal		= ResponseData["data"]["after_free_crystal"].ToInt();
						// Each screen is refreshed only if its instance exists, so this works from
						// scenes where some of them are not loaded.
						Wizard.Data.Load.data.user_crystal_count.charge_crystal		= ResponseData["data"]["after_crystal"].ToInt();						if(MyPageMenu.Instance != null)MyPageMenu.Instance.UpdateCrystalCount();
						if(CreateItemList.GetInstance() != null)CreateItemList.GetInstance().UpdateCrystalCount();
						if(GachaUI.GetInstance() != null)GachaUI.GetInstance().UpdateUserItemCount();//クリスタルが変動するので更新処理をかける。
					}
				}
			}catch(Exception e){
				Wizard.LocalLog.AccumulateTraceLog("PaymentFinish is called at irregular scene :" + e);
			}
			return result;
		}
		private void setAppsFlyerParams(string productId, string currency, double price){
			Dictionary<string, string> eventValue 	= new Dictionary<string, string>();
			eventValue.Add("af_customer_user_id", Certification.ViewerId.ToString());
			eventValue.Add("af_quantity", "1");
			eventValue.Add("af_content_id", productId);
			eventValue.Add("af_currency", currency);
			eventValue.Add("af_price", price.ToString());
			eventValue.Add("af_revenue", price.ToString());
			AppsFlyer.trackRichEvent("af_purchase", eventValue);
		}

		/// <summary>
		/// 送信パラメータにセットするパラメータクラス
		/// </summary>
		public class PaymentFinishParams : PostParams{
			/// <summary>
			/// SetParameter fills only currency_code, price and order_id; the other fields keep
			/// their defaults of 0 or an empty string.
			/// </summary>
			public Payment payment = new Payment();
			public class Payment{
				public int agegroup;
				public string signature = string.Empty;
				public string original_receipt = string.Empty;
				public string currency_code = string.Empty;
				public string country_code = string.Empty;
				public string price = string.Empty;
				public string order_id = string.Empty;
			}
		}

	}
}
