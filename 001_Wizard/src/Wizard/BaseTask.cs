using Cute;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// Base of the game's API tasks: the address comes from the task's ApiType, and the shared
	/// handlers below serve callers that need no handling of their own.
	/// </summary>
	public class BaseTask : NetworkTask
	{
		//成功の結果コード(サーバのresult_code)
		public const int RESULT_OK = 1;

		public static class ApiResponse
		{
			public const int SUCCESS = RESULT_OK;
		}

		public static class ResultNo
		{
			public const int Normal = RESULT_OK;
		}

		public enum eResponse
		{
			DATA_OK = RESULT_OK,
		}

		public enum eResult
		{
			SUCCESS = RESULT_OK,
		}

		//APIのタイプ
		protected ApiType.Type type;

		//サーバが返すリソースバージョン
		public string version_to = string.Empty;

		public override string Url
		{
			get
			{
				return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), ApiType.ApiList[type]);
			}
		}

		public bool IsResultSuccess
		{
			get { return resultCode == RESULT_OK; }
		}

		public bool isServerResultCodeOK()
		{
			return IsResultSuccess;
		}

		/// <summary>
		/// 送信前のチェック(通信不可、エラーダイアログ待ち)とエラーダイアログを全て行わない
		/// </summary>
		public void SkipAllNetworkChecks()
		{
			IsSkipNetworkChecks = true;
			SkipAllCuteResultCodeCheckErrorPopup();
			SkipCuteHttpStatusErrorPopup();
			SkipCuteTimeOutPopup();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			JsonData header = ResponseData["data_headers"];
			if (header.Keys.Contains("version_to"))
			{
				version_to = header["version_to"].ToString();
			}
			return result;
		}

		/// <summary>
		/// 共通の通信失敗時処理: the manager has shown its dialog, the failure goes to the trace log.
		/// </summary>
		public static void OnRequestFailed(ResultCode code)
		{
			LocalLog.AccumulateTraceLog("Request failed: " + code);
		}

		/// <summary>
		/// 共通のエラーコード処理
		/// </summary>
		public static void OnFailedErrorCode(int errorCode)
		{
			LocalLog.AccumulateTraceLog("Result code error: " + errorCode);
		}

		/// <summary>
		/// 結果を使わない呼び出し用
		/// </summary>
		public static void OnRequestFinishedEmpty(ResultCode code)
		{
		}
	}
}
