/*
 * Sends a social account id and type, plus this device's identifier, to the application server. On
 * a successful reply it copies the linked account's viewer id, name and ranks, and the current
 * account's name and ranks, into static fields. SetParameter must run before the request so Params
 * is filled. Each successful parse replaces what the previous one stored.
 */
using System;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;
using LitJson;

namespace Cute
{
	public class GetGameDataBySocialAccountTask : NetworkTask
	{
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.GetGameDataBySocialAccount;

		private class SocialAccountParams : PostParams
		{
			public string social_account_id = string.Empty;
			public string social_account_type = string.Empty;
			public string device_id = string.Empty;
		}

		public class ChainPlayData
		{
			public string ChainedViewerId { get; set; }
			public string UserName { get; set; }
			public string UserRankRotation { get; set; }
			public string UserRankUnlimited { get; set; }
		}

		/// <summary>
		/// This single shared instance is changed in place by Parse and never replaced, so any
		/// reference held elsewhere sees each update.
		/// </summary>
		public static readonly ChainPlayData ChainedPlayData = new ChainPlayData();
		public static string NowUserName { get; private set;}
		public static string NowUserRankRotation { get; private set;}
		public static string NowUserRankUnlimited { get; private set;}

		public override string Url
		{
			get{

				var url = string.Format("{0}{1}",
				                        CustomPreference.GetApplicationServerURL(),
				                        CuteNetworkDefine.ApiUrlList[apiType]);

				return url;
			}
		}

		public void SetParameter(string socialAccountId, string socialAccountType){
			var param = new SocialAccountParams();
			param.social_account_id = socialAccountId;
			param.social_account_type = socialAccountType;
			// The device id is looked up here rather than passed in, so each request from one
			// device carries the same identifier.
			param.device_id = Toolbox.DeviceManager.GetDeviceUniqueIdentifier();
			Params = param;
		}

		protected override int Parse(){
			var resultCode = base.Parse();

			// Any result code other than 1 returns early and leaves the static values from the
			// last successful parse untouched.
			if (resultCode != 1){
				return resultCode;
			}

			// Resetting first means a field missing from the reply shows " - " rather than a value
			// left over from an earlier call.
			ChainedPlayData.ChainedViewerId = string.Empty;
			ChainedPlayData.UserName = " - ";
			ChainedPlayData.UserRankRotation = " - ";
			ChainedPlayData.UserRankUnlimited = " - ";
			NowUserName = " - ";
			NowUserRankRotation = " - ";
			NowUserRankUnlimited = " - ";

			if(ResponseData["data"].Count > 0){

				if(ResponseData["data"].Keys.Contains("chained_viewer_id") &&
				   ResponseData["data"]["chained_viewer_id"] != null && ResponseData["data"]["chained_viewer_id"].ToString() != string.Empty){
					ChainedPlayData.ChainedViewerId = ResponseData["data"]["chained_viewer_id"].ToString();
				}

				if(ResponseData["data"].Keys.Contains("name") &&
				   ResponseData["data"]["name"] != null && ResponseData["data"]["name"].ToString() != string.Empty){
					ChainedPlayData.UserName = ResponseData["data"]["name"].ToString();
				}

				// The rank object is keyed by the strings "1" and "2". Each value found is passed
				// through Data.SystemText.Get to produce the stored text.
				string rotation = 1.ToString();
				string unlimited = 2.ToString();
				var systemText = Data.SystemText;

				JsonData rank;
				if(ResponseData["data"].Keys.Contains("rank") && ResponseData["data"]["rank"] != null){
					rank = ResponseData["data"]["rank"];
					if( rank.Keys.Contains(rotation) ){
						ChainedPlayData.UserRankRotation = systemText.Get(rank[rotation].ToString());
					}
					if( rank.Keys.Contains(unlimited) ){
						ChainedPlayData.UserRankUnlimited = systemText.Get(rank[unlimited].ToString());
					}
				}

				// Unlike the checked fields above, now_name and now_rank are read with no presence
				// check, so the reply is expected to carry them whenever data is non-empty.
				NowUserName = ResponseData["data"]["now_name"].ToString();
				JsonData now_rank = ResponseData["data"]["now_rank"];
				NowUserRankRotation = systemText.Get(now_rank[rotation].ToString());
				NowUserRankUnlimited = systemText.Get(now_rank[unlimited].ToString());
			}

			return resultCode;
		}

	}
}
