using System;
using LitJson;
using UnityEngine.Networking;

namespace Cute
{
	/// <summary>
	/// One API request: the address (Url), the body (Params) and the parsing of the answer.
	/// NetworkManager.Connect sends it and hands the decoded answer to Parse.
	/// </summary>
	public abstract class NetworkTask
	{
		/// <summary>
		/// How a request ended, as the Connect callbacks receive it.
		/// </summary>
		public enum ResultCode
		{
			Success = 0,
			Error,
			TimeOut,
			CALL_API_RUNNING_AGAIN,
		}

		/// <summary>
		/// Result codes of the server (data_headers.result_code).
		/// </summary>
		public enum Result
		{
			NONE = 0,
			SUCCESS = 1,
		}

		//送信先
		public abstract string Url { get; }

		//送信パラメータ
		public PostParams Params { get; set; }

		//受信データ
		public JsonData ResponseData { get; protected set; }

		//サーバの結果コード
		public int resultCode;

		//成功時コールバック(Connectがセットする)
		public Action<ResultCode> CallbackOnSuccess { get; set; }

		//セットされていれば、受信データをデコードせずにこちらへ渡す(画像など)
		public Action<UnityWebRequest> CallbackOnUnityWebRequestDone { get; set; }

		//エラーダイアログと送信前チェックの抑制
		internal bool IsSkipResultCodeCheckErrorPopup;
		internal bool IsSkipHttpStatusErrorPopup;
		internal bool IsSkipTimeOutPopup;
		internal bool IsSkipNetworkChecks;

		public void SkipAllCuteResultCodeCheckErrorPopup()
		{
			IsSkipResultCodeCheckErrorPopup = true;
		}

		public void SkipCuteHttpStatusErrorPopup()
		{
			IsSkipHttpStatusErrorPopup = true;
		}

		public void SkipCuteTimeOutPopup()
		{
			IsSkipTimeOutPopup = true;
		}

		/// <summary>
		/// Reads the server's result code from data_headers; 1 means success.
		/// </summary>
		protected virtual int Parse()
		{
			resultCode = ResponseData["data_headers"]["result_code"].ToInt();
			return resultCode;
		}

		/// <summary>
		/// NetworkManagerから呼ばれる: 受信データをセットしてParseする
		/// </summary>
		internal int ParseResponse(JsonData response)
		{
			ResponseData = response;
			return Parse();
		}
	}
}
