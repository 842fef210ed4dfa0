/*
 * Notifies the server that a PC purchase is starting and hands body construction and reply
 * handling to a PCPlatform. The constructor fixes the platform to PCPlatformSTEAM. SetParameter
 * asks the platform for the post body, and Parse passes it the data object so it can store the
 * Steam user info for later tasks.
 */
using LitJson;
using UnityEngine;

namespace Cute{
    public class PaymentPCStartTask : NetworkTask{
		// ========
		// Members
		// ========
		protected CuteNetworkDefine.ApiType _apiType = CuteNetworkDefine.ApiType.PaymentPCStart;
		protected Cute.PCPlatform _platform;

		// =======
		// Getter
		// =======
        public override string Url
		{
            get
			{
				// Urlの取得
				string url = string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[_apiType]);
				return url;
			}
		}

		// =======
		// Method
		// =======
		public PaymentPCStartTask():base(){
			// The platform is created once per task, so getPCPlatform returns the same instance
			// that SetParameter and Parse used.
			_platform		= new Cute.PCPlatformSTEAM();
		}
		/// <summary>
		/// パラメータのセット
		/// </summary>
		/// <param name="ProductId">ProductId</param>
		public void SetParameter(string ProductId, bool isAlertAgree, bool isAlertActive)
		{
			Params = _platform.SetParameter(ProductId, isAlertAgree, isAlertActive);
		}
		protected override int Parse(){
			int result = base.Parse();
			if(result != 1){
				return result;
			}
			// An empty data object leaves the platform's stored Steam values unchanged.
			if(ResponseData["data"].Count > 0){
				_platform.Parse(ResponseData["data"]);
			}

			return result;
		}
		public Cute.PCPlatform getPCPlatform()
		{
			return this._platform;
		}
    }
}
