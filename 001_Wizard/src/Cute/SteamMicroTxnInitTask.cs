/*
 * Starts a Steam microtransaction on the application server for one item. SetParameter reads the
 * Steam user and app ids from Steamworks, the currency that PCPlatformSTEAM stored from a start
 * reply, and the device IP. Parse adds nothing beyond the base result code.
 */
using LitJson;
using System;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// 課金開始通知
	/// </summary>
	public class SteamMicroTxnInitTask : NetworkTask
	{
		//[検索]
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.SteamMicroTxnInit;
		/// <summary>
		/// 送信パラメータにセットするパラメータクラス
		/// </summary>
		private class MicroTxtInitPost : PostParams
		{
			public string steam_id		= string.Empty;
			public string app_id		= string.Empty;
			public string currency		= string.Empty;
			public string ip_address	= string.Empty;
			public string item_id		= string.Empty;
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
		/// <param name="item_id">商品ID</param>
		public void SetParameter(string item_id){
			var param = new MicroTxtInitPost();
			// If the Steam calls fail, the ids stay empty and the error is logged with a prompt to
			// start the Steam client, but the body is still built and assigned.
			try{
				param.steam_id = Steamworks.SteamUser.GetSteamID().ToString();
				param.app_id = Steamworks.SteamUtils.GetAppID().ToString();
			}catch(Exception e){
				Debug.LogError(e.Message);
				Debug.LogError(e.StackTrace);
				Debug.LogError("steam client を起動してください。");
			}
			// Currency is null if no PC start reply has been parsed yet.
			param.currency = (string)Cute.PCPlatformSTEAM.Currency;
			param.ip_address = Toolbox.DeviceManager.GetIpAddress();
			param.item_id = item_id;
			Params = param;
		}
	
		protected override int Parse()
		{
			int result = base.Parse();
			// Both paths return the same code; no response data is read.
			if(result != 1){
				return result;
			}
			return result;
		}
	}
}
