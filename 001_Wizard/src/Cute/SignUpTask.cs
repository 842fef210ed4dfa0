/*
 * Registers the device with the application server and stores the viewer identity it returns.
 * SetParameter fills the body from device information with a fixed resource version. Parse reads
 * the identity from data_headers and applies it only if the returned udid matches
 * Certification.Udid. After applying it, Parse clears the session id and notifies two other
 * components.
 */
using LitJson;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// 会員登録（トークン発行）
	/// </summary>
	public class SignUpTask : NetworkTask
	{

		//[検索]
		private CuteNetworkDefine.ApiType apiType;
		/// <summary>
		/// 送信パラメータにセットするパラメータクラス
		/// </summary>
		private class LoginPostParams : PostParams
		{
			public string device_name = string.Empty;
			public string client_type = string.Empty;
			public string os_version = string.Empty;
			public string app_version = string.Empty;
			public string resource_version = string.Empty;
			public string carrier = string.Empty;
		}
		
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
		public void SetParameter()
		{
			var param = new LoginPostParams();
			param.device_name = Toolbox.DeviceManager.GetModelName();
			param.client_type = Toolbox.DeviceManager.GetDeviceType().ToString();
			param.os_version = Toolbox.DeviceManager.GetOsVersion();
			param.app_version = Toolbox.DeviceManager.GetAppVersionName();
			// The resource version is always sent as this fixed string, not read from the device.
			param.resource_version = "00000000";
			param.carrier = Toolbox.DeviceManager.GetCarrier();
			Params = param;
		}
		
		protected override int Parse()
		{
			JsonData header = ResponseData["data_headers"];
			
			// This reads result_code itself rather than calling the base parse.
			resultCode = header["result_code"].ToInt();
			if (resultCode != 1) {
				return resultCode;
			}
			
			int viewer_id            = header["viewer_id"].ToInt();
			int short_udid           = header["short_udid"].ToInt();
			string udid              = header["udid"].ToString();
			
			// サーバから貰っているUDIDとローカルで持っているのUDIDが違うかどうか
			if(Certification.Udid != udid){
				Debug.LogError("udid一致しません。不正のアクセスです。");
			}else{
				Certification.ViewerId   = viewer_id;
				Certification.ShortUdid  = short_udid;
				Certification.SessionId  = string.Empty;
				FoxManager.ViewerIDEvent();
				
				// The conversion is sent only if a GameObject named OmotePlugin exists and carries
				// that component; otherwise the step is skipped silently.
				GameObject omobj = GameObject.Find("OmotePlugin");
				if(omobj != null){
					OmotePlugin omote = omobj.GetComponent<OmotePlugin>();
					if(omote != null){
						omote.SendConversion(udid);
					}
				}
				
			}
			return resultCode;
		}

	}
}
