/*
 * Tells the application server that a store purchase is about to start. It sends the product id,
 * currency and price from the SKU data plus the two alert flags. There is no Parse override, so
 * the base class handles the reply.
 */
using LitJson;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// 課金開始通知
	/// </summary>
	public class PaymentStartTask : NetworkTask
	{
		//[検索]
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentStart;
		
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
		/// <param name="skuInfo">SKU情報</param>
		public void SetParameter(PaymentSkuInfo skuInfo , bool isAlertAgree, bool isAlertActive)
		{
			// skuInfo is not checked here, so it must be non-null; empty fields are sent as they
			// are.
			var param = new PaymentStartCancelParams();
			param.payment.product_id	= skuInfo.productId;
			param.payment.currency_code	= skuInfo.currencyCode;
			param.payment.price			= skuInfo.price;
			// Flags become 1 for true and 0 for false.
			param.payment.isalertagree		= (isAlertAgree ? 1 : 0);
			param.payment.isalertactive		= (isAlertActive ? 1 : 0);
			Params = param;
		}
	}
}
