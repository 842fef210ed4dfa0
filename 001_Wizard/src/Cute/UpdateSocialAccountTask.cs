/*
 * Links or unlinks a social account for the current device and applies the server's reply.
 * SetParameter sends the connect type, account id, account type and the device's unique
 * identifier. On success, Parse may switch the viewer id to a chained one and keeps the
 * achievement data. It adds rewards outside the title scene. It then adds or removes the account
 * type in the shared GameStartCheckTask set, according to the connect type returned by the server.
 */
using LitJson;
using System;
using UnityEngine;

namespace Cute
{
	public class UpdateSocialAccountTask : NetworkTask
	{
		//[検索]
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.AccountMigration;

		/// <summary>
		/// 送信パラメータにセットするパラメータクラス
		/// </summary>
		private class SocialAccountParams : PostParams
		{
			public int connect_type;			// 連携種類
			public string social_account_id = string.Empty;	// ソーシャルアカウントID
			public int social_account_type;	// ソーシャルアカウント種別
			public string device_id = string.Empty;			// デバイスID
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
		/// Set only by a successful Parse; stays null after a failed one.
		/// </summary>
		public AchievedInfo AchievedInfo { get; private set; }

		/// <summary>
		/// パラメータのセット
		/// </summary>
		public void SetParameter(int type, string socialAccountId, int socialAccountType)
		{
			var param = new SocialAccountParams();
			param.connect_type = type;
			param.social_account_id = socialAccountId;
			param.social_account_type = socialAccountType;
			param.device_id = Toolbox.DeviceManager.GetDeviceUniqueIdentifier();
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if(result != 1){
				return result;
			}

			var data = ResponseData["data"];

			// An empty chained_viewer_id keeps the current viewer id.
			if (!String.IsNullOrEmpty(data["chained_viewer_id"].ToString()))
				Certification.ViewerId = data["chained_viewer_id"].ToInt();

			this.AchievedInfo = new AchievedInfo(data["achieved_info"]);

			// Rewards are applied only when the current scene is not the title scene.
			if (UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Title)
			{
				Wizard.PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
			}

			// The returned connect_type 2 removes the account type from the set and 1 adds it.
			// social_account_type 1, 2 and 3 map to Google Play, Game Center and Facebook, and any
			// other value changes nothing.
			if (ResponseData["data"]["connect_type"].ToInt() == 2){
				if(ResponseData["data"]["social_account_type"].ToInt() == 1){
					GameStartCheckTask.IsSocialAccountDataTransSet.Remove(CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY);
				}

				if(ResponseData["data"]["social_account_type"].ToInt() == 2){
					GameStartCheckTask.IsSocialAccountDataTransSet.Remove(CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER);
				}

				if(ResponseData["data"]["social_account_type"].ToInt() == 3){
					GameStartCheckTask.IsSocialAccountDataTransSet.Remove(CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK);
				}
				
			}else if(ResponseData["data"]["connect_type"].ToInt() == 1){
				if(ResponseData["data"]["social_account_type"].ToInt() == 1){
					GameStartCheckTask.IsSocialAccountDataTransSet.Add(CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY);
				}
				
				if(ResponseData["data"]["social_account_type"].ToInt() == 2){
					GameStartCheckTask.IsSocialAccountDataTransSet.Add(CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER);
				}
				
				if(ResponseData["data"]["social_account_type"].ToInt() == 3){
					GameStartCheckTask.IsSocialAccountDataTransSet.Add(CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK);
				}
			}

			return result;
		}
	}
}
