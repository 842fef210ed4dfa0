/*
 * Holds two small helpers and the payment cancel request. TransitionCodeParams is the post body
 * used by GetGameDataByTransitionCode. PaymentCancelTask copies a SKU's product id, currency and
 * price, plus an error message, into PaymentStartCancelParams.
 */
using System.Collections.Generic;
using static Cute.Toolbox;
using UnityEngine;

namespace Cute
{
	internal class TransitionCodeParams : PostParams
	{
		public string input_viewer_id = string.Empty;
		public string password = string.Empty;
	}

	/// <summary>
	/// Holds a skip-all flag and a list of result codes. Add keeps duplicates, Contains scans the
	/// list linearly, and Clear empties the list but leaves the flag as it is.
	/// </summary>
	internal class SkipCuteCheckResultCodes
	{
		bool skipAll = false;

		List<int> resultCodes = new List<int>();

		public void setSkipAll(bool pSkipAll) {
			skipAll = pSkipAll;
		}
		public bool isSkipAll() {
			return skipAll;
		}
		public void Add(int resultCode) {
			resultCodes.Add(resultCode);
		}
		public void Add(List<int> pResultCodes) {
			resultCodes.AddRange(pResultCodes);
		}
		public bool Contains(int resultCode) {
			return resultCodes.Contains(resultCode);
		}
		public void Clear() {
			resultCodes.Clear();
		}
	}

	public class PaymentCancelTask : NetworkTask
	{
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentCancel;

		public override string Url
		{
			get{

				var url = string.Format("{0}{1}",
				                        CustomPreference.GetApplicationServerURL(),
				                        CuteNetworkDefine.ApiUrlList[apiType]);

				return url;
			}
		}


		public void SetParameter(PaymentSkuInfo skuInfo, string errorMessage){
			// isalertagree and isalertactive are not set here, so they are sent with their default
			// of 0.
			var param = new PaymentStartCancelParams();
			param.payment.product_id   = skuInfo.productId;
			param.payment.currency_code= skuInfo.currencyCode;
			param.payment.price        = skuInfo.price;
			param.error.message        = errorMessage;
			Params = param;
		}

		protected override int Parse(){
			var resultCode = base.Parse();

			return resultCode;
		}
	}
}
