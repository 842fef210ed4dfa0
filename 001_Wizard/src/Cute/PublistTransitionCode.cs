/*
 * Asks the server for a transition code, sending only the password given to SetParameter. Parse
 * returns the base result and reads nothing else from the reply.
 */
using LitJson;
using UnityEngine;

namespace Cute
{
	public class PublistTransitionCode : NetworkTask
	{
		//[検索]
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.GetTransitionCode;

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
		public void SetParameter(string password)
		{
			var param = new Email();
			param.password		= password;
			Params = param;
		}

		protected override int Parse()
		{
			return base.Parse();
		}

		/// <summary>
		/// The request body holds only the password.
		/// </summary>
		public class Email : PostParams{
			public string password		{ get ; set; }
		}
	}
}
