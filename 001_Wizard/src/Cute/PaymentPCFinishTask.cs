/*
 * Reports a completed PC purchase to the application server, with the Steam app and order ids, and
 * applies the returned crystal balances. SetParameter builds the body and takes the user country
 * from the static PCPlatformSTEAM.Country. That value is set when a PaymentPCStartTask reply is
 * parsed, so the start call must finish first or the country is null. Parse updates the
 * purchase-count fields and crystal counts, then refreshes the screens that show them.
 */
using LitJson;
using System;
using UnityEngine;

namespace Cute{
	public class PaymentPCFinishTask : NetworkTask{
		//[検索]
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentPCFinish;
		//[プロパティ]
		public override string Url{
			get{
				string url = string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[apiType]);
				return url;
			}
		}

		/// <summary>
		/// パラメータのセット
		/// </summary>
		/// <param name="ProductId">ProductId</param>
		public void SetParameter(string ProductId, string StreamAppID = "", string SteamOrderId = "")
		{
            var param            = new PaymentPCFinishParams();
            param.product_id     = ProductId;
            param.steam_app_id   = StreamAppID;
            param.steam_order_id = SteamOrderId;
			param.steam_user_country = Cute.PCPlatformSTEAM.Country;
            Params               = param;
		}
		protected override int Parse(){
			int result = base.Parse();
			if(result != 1){
				return result;
			}
			// An empty data object skips all client updates, but the success code is still
			// returned.
			if(ResponseData["data"].Count > 0){
				// A null purchased_times_data resets the last-payment fields to 0 and null, so
				// values from an earlier purchase are not kept.
				if(ResponseData["data"]["purchased_times_data"] != null){
					Wizard.Data.Load.data.user_crystal_count._lastPaymentItemBuyNumber	= ResponseData["data"]["purchased_times_data"]["number_of_product_purchased"].ToInt();
					if(ResponseData["data"]["purchased_times_data"].Keys.Contains("csv_data_id")){
						Wizard.Data.Load.data.user_crystal_count._lastPaymentId			= ResponseData["data"]["purchased_times_data"]["csv_data_id"].ToString();
					}
				}else{
					Wizard.Data.Load.data.user_crystal_count._lastPaymentItemBuyNumber	= 0;
					Wizard.Data.Load.data.user_crystal_count._lastPaymentId				= null;
				}
				// The total is the sum of the free and paid after values, so 120 free plus 50 paid
				// gives 170; the counts are replaced, not incremented.
				Wizard.Data.Load.data.user_crystal_count.total_crystal					= ResponseData["data"]["after_free_crystal"].ToInt() + ResponseData["data"]["after_crystal"].ToInt();
				Wizard.Data.Load.data.user_crystal_count.free_crystal					= ResponseData["data"]["after_free_crystal"].ToInt();
				Wizard.Data.Load.data.user_crystal_count.charge_crystal					= ResponseData["data"]["after_crystal"].ToInt();
				// MyPageMenu.Instance is used without the null check the other two screens get, so
				// this path needs the my-page menu to exist.
				MyPageMenu.Instance.UpdateCrystalCount();
				if(CreateItemList.GetInstance() != null)CreateItemList.GetInstance().UpdateCrystalCount();
				if(GachaUI.GetInstance() != null)GachaUI.GetInstance().UpdateUserItemCount();//クリスタルが変動するので更新処理をかける。
			}

			return result;
		}
		/// <summary>
		/// 送信パラメータにセットするパラメータクラス
		/// </summary>
		public class PaymentPCFinishParams : PostParams{
			public string product_id		= string.Empty;		// 商品ID
			public string steam_app_id		= string.Empty;		// Steam上のゲームタイトルID
			public string steam_order_id	= string.Empty;		// オーダーID
			public string steam_user_country	= string.Empty;	// Steamユーザー国
		}
	}
}
