/*
 * Sends the user's birth date to the server. On success it records the server time of the reply
 * together with the local realtime clock in CreateItemList, tying the server timestamp to a point
 * on Time.realtimeSinceStartup.
 */
using LitJson;
using UnityEngine;

namespace Cute
{
	public class UpdateBirthTask : NetworkTask
	{
		//[検索]
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.BirthUpdate;

		/// <summary>
		/// 送信パラメータにセットするパラメータクラス
		/// </summary>
		private class UpdateBirthPostParams : PostParams
		{
			public string birth = string.Empty;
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
		public void SetParameter(string birth)
		{
			var param = new UpdateBirthPostParams();
			// The birth string is sent as given; its format is not checked here.
			param.birth        = birth;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if(result != 1){
				return result;
			}
			
			// Both values are set together so the pair refers to the same moment: servertime from
			// data_headers as an int, and the local realtime reading.
			CreateItemList.BirthDayUpdateServerTime = ResponseData["data_headers"]["servertime"].ToInt(); // サーバ時刻の取得
			CreateItemList.BirthDayUpdateRealTime = Time.realtimeSinceStartup;
			
			return result;
		}

	}
}
