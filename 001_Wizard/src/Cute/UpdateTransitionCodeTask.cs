/*
 * Migrates an account using a transition code. SetParameter sends the connect type, the entered
 * viewer id and the password, and a successful Parse switches Certification.ViewerId to the
 * chained_viewer_id returned by the server.
 */
using LitJson;
using UnityEngine;

namespace Cute
{
	public class UpdateTransitionCodeTask : NetworkTask
	{
		//[検索]
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.TransitionCodeMigration;

		/// <summary>
		/// 送信パラメータにセットするパラメータクラス
		/// </summary>
		private class TransitionCodeParams : PostParams
		{
			public int		connect_type;				// 連携種類
			public string	input_viewer_id = string.Empty;		// 入力用アカウントID
			public string	password = string.Empty;			// 引継ぎパスワード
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
		public void SetParameter(int type, string input_viewer_id, string password)
		{
			var param = new TransitionCodeParams();
			param.connect_type = type;
			param.input_viewer_id = input_viewer_id;
			param.password = password;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if(result != 1){
				return result;
			}

			// There is no empty check here, unlike the social account task, so every successful
			// reply replaces the viewer id.
			Certification.ViewerId = ResponseData["data"]["chained_viewer_id"].ToInt();

			return result;
		}
	}
}
