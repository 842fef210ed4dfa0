/*
 * Sends a payment log entry, made of a key and a message, to the application server. SetParameter
 * wraps the two strings as the request body, and Parse adds nothing to the base parse, so the
 * caller only gets the result code.
 */
using LitJson;
using UnityEngine;

namespace Cute
{
	public class PaymentSendLogTask : NetworkTask
	{
		//[検索]
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentSendLog;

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
		/// <param name="logKey">エラーキー</param>
		/// <param name="logMessage">payment.debugDescription</param>
		public void SetParameter(string logKey, string logMessage)
		{
			// A new body is built on each call, so earlier values never leak into a later log
			// entry.
			var param = new PaymentSendLogParams();
			param.log_key = logKey;
			param.log_message = logMessage;
			Params = param;
		}
		
		protected override int Parse()
		{
			return base.Parse();
		}
	}

	/// <summary>
	/// ログ送信パラメータにセットするパラメータクラス
	/// </summary>
	public class PaymentSendLogParams : PostParams
	{
		/// <summary>
		/// エラーキー
		/// </summary>
		public string log_key = string.Empty;
		/// <summary>
		/// payment.debugDescription
		/// </summary>
		public string log_message = string.Empty;
	}
}
