/*
 * Posts a viewer id and password to the application server and, on a successful reply, fills
 * static fields with the linked account's viewer id, password, name and ranks, plus the current
 * account's name and ranks. SetParameter must be called before the request, and the task must be
 * constructed before its static data is read. Each successful Parse resets every value to a
 * placeholder and then overwrites those present in the reply.
 */
using System;
using LitJson;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;

namespace Cute
{
	public class GetGameDataByTransitionCode : NetworkTask
		{
			private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.GetGameDataByTransitionCode;

			/// <summary>
			/// Each construction swaps in a fresh static ChainedPlayData, so data from an earlier
			/// task is dropped as soon as a new task is created, before any reply arrives.
			/// </summary>
			public GetGameDataByTransitionCode (){
				ChainedPlayDatas = new ChainedPlayData();
			}

			public static GetGameDataByTransitionCode.ChainedPlayData ChainedPlayDatas { get; private set;}
			public class ChainedPlayData
			{
				public string ChainedViewerId { get; set; }
				public string Password { get; set; }
				public string UserName { get; set; }
				public string UserRankRotation { get; set; }
				public string UserRankUnlimited { get; set; }
			}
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

			public void SetParameter(string input_viewer_id, string password){
				// TransitionCodeParams is declared in PaymentCancelTask.cs and carries only these
				// two fields.
				var param = new TransitionCodeParams();
				param.input_viewer_id = input_viewer_id;
				param.password = password;
				Params = param;
			}

			protected override int Parse(){
				var resultCode = base.Parse();

				// A result code other than 1 returns without touching the static values.
				if (resultCode != 1){
					return resultCode;
				}

				// The password resets to empty rather than " - ", like the viewer id, while the
				// displayed fields get the " - " placeholder.
				ChainedPlayDatas.ChainedViewerId = string.Empty;
				ChainedPlayDatas.Password = string.Empty;
				ChainedPlayDatas.UserName = " - ";
				ChainedPlayDatas.UserRankRotation = " - ";
				ChainedPlayDatas.UserRankUnlimited = " - ";
				NowUserName = " - ";
				NowUserRankRotation = " - ";
				NowUserRankUnlimited = " - ";

				if(ResponseData["data"].Count > 0){

					if(ResponseData["data"].Keys.Contains("chained_viewer_id") &&
					   ResponseData["data"]["chained_viewer_id"] != null && ResponseData["data"]["chained_viewer_id"].ToString() != string.Empty){
						ChainedPlayDatas.ChainedViewerId = ResponseData["data"]["chained_viewer_id"].ToString();
					}

					if(ResponseData["data"].Keys.Contains("password") &&
					   ResponseData["data"]["password"] != null && ResponseData["data"]["password"].ToString() != string.Empty){
						ChainedPlayDatas.Password = ResponseData["data"]["password"].ToString();
					}

					if(ResponseData["data"].Keys.Contains("name") &&
					   ResponseData["data"]["name"] != null && ResponseData["data"]["name"].ToString() != string.Empty){
						ChainedPlayDatas.UserName = ResponseData["data"]["name"].ToString();
					}

					// Rank keys are the strings "1" and "2"; a missing key keeps the " - "
					// placeholder set above.
					string rotation = 1.ToString();
					string unlimited = 2.ToString();
					var systemText = Data.SystemText;

					JsonData rank;
					if(ResponseData["data"].Keys.Contains("rank") && ResponseData["data"]["rank"] != null){
						rank = ResponseData["data"]["rank"];
						if( rank.Keys.Contains(rotation) ){
							ChainedPlayDatas.UserRankRotation = systemText.Get(rank[rotation].ToString());
						}
						if( rank.Keys.Contains(unlimited) ){
							ChainedPlayDatas.UserRankUnlimited = systemText.Get(rank[unlimited].ToString());
						}
					}

					// now_name and now_rank are read without key checks, unlike the fields above.
					NowUserName = ResponseData["data"]["now_name"].ToString();
					JsonData now_rank = ResponseData["data"]["now_rank"];
					NowUserRankRotation = systemText.Get(now_rank[rotation].ToString());
					NowUserRankUnlimited = systemText.Get(now_rank[unlimited].ToString());
				}
					
				return resultCode;
			}

		}
}
