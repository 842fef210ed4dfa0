using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

namespace Cute
{
	/// <summary>
	/// Sends the NetworkTasks over HTTP (POST): the task's Params go to its Url in the encoding of
	/// NetworkCodec; the answer, encoded the same way, is decoded, parsed into the task and
	/// reported to the callbacks.
	/// Failures and time-outs show the NetworkUI's dialogs unless the caller or the task turns
	/// them off. Registers itself in Toolbox in Start.
	/// </summary>
	public class NetworkManager : MonoBehaviour, IManager
	{
		//通信のタイムアウト(秒)
		public int _timeOut = 30;

		//リクエストヘッダ
		private const string HEADER_UDID = "UDID";
		private const string HEADER_VIEWER_ID = "VIEWER-ID";
		private const string HEADER_SID = "SID";
		private const string HEADER_APP = "APP";

		private const string ERROR_TIMEOUT = "TIMEOUT";
		private const string ERROR_COMMUNICATION = "COMMUNICATION";

		//UnityWebRequestのタイムアウト時のエラー
		private const string REQUEST_TIMEOUT = "Request timeout";

		//エラーダイアログ
		public INetworkUI NetworkUI { get; set; }

		//ログイン処理
		public Cute.Certification _certification;

		//通信中
		public bool isConnect { get { return connectingCount > 0; } }
		//タイムアウトの処理中
		public bool isTimeOut { get; private set; }
		//通信エラーの処理中
		public bool isError { get; private set; }

		private int connectingCount;
		private readonly HashSet<string> connectingUrls = new HashSet<string>();
		private readonly HashSet<UnityWebRequest> runningRequests = new HashSet<UnityWebRequest>();

		//StopConnectCoroutineで止めた回数(これが変わった通信は結果を返さずに終わる)
		private int stopCount;

		//リトライダイアログの選択
		private bool retryRequested;
		private bool returnToTitleRequested;

		void Start()
		{
			Toolbox.NetworkManager = this;
		}

		void OnDestroy()
		{
		}

		/// <summary>
		/// 認証(ログイン)の準備
		/// </summary>
		public void Certification()
		{
			_certification = new Cute.Certification();
		}

		/// <summary>
		/// Sends task and reports how it ended: onSuccess for result code 1, onOtherResultCode with
		/// any other code of the server, onFailure for a failed request, a time-out, or the same
		/// API asked again while it is still running (CALL_API_RUNNING_AGAIN). With
		/// showsDialogOnFailure or showsDialogOnTimeout a failure first opens the retry dialog;
		/// Retry sends the request again. showsLoading shows the NetworkUI's loading meanwhile.
		/// A critical request (isCritical) must reach the server: its failures always open the
		/// retry dialog. One that is not pollingCancellable goes on through StopConnectCoroutine.
		/// </summary>
		public IEnumerator Connect(NetworkTask task, Action<NetworkTask.ResultCode> onSuccess = null, Action<NetworkTask.ResultCode> onFailure = null, Action<int> onOtherResultCode = null, bool showsDialogOnFailure = true, bool showsLoading = false, bool showsDialogOnTimeout = true, bool isCritical = false, bool pollingCancellable = true)
		{
			string url = task.Url;
			if (connectingUrls.Contains(url))
			{
				onFailure.Call(NetworkTask.ResultCode.CALL_API_RUNNING_AGAIN);
				yield break;
			}

			connectingUrls.Add(url);
			connectingCount++;
			int stopCountAtStart = stopCount;
			Func<bool> isStopped = () => pollingCancellable && stopCount != stopCountAtStart;
			try
			{
				//送信前のチェック
				if (!task.IsSkipNetworkChecks)
				{
					// Requests are held while a retry dialog waits for the player.
					while (NetworkUI != null && NetworkUI.IsKeepLastRequest())
					{
						yield return null;
					}
					if (isStopped())
					{
						yield break;
					}
					if (Application.internetReachability == NetworkReachability.NotReachable)
					{
						isError = true;
						if (NetworkUI != null)
						{
							NetworkUI.OpenRetryFailErrorPopup();
						}
						isError = false;
						onFailure.Call(NetworkTask.ResultCode.Error);
						yield break;
					}
				}

				task.CallbackOnSuccess = onSuccess;
				if (showsLoading && NetworkUI != null)
				{
					NetworkUI.StartLoading(true);
				}

				while (true)
				{
					bool timeOut;
					string error;
					JsonData json = null;
					using (UnityWebRequest www = CreateRequest(task, url))
					{
						if (pollingCancellable)
						{
							runningRequests.Add(www);
						}
						yield return www.SendWebRequest();
						runningRequests.Remove(www);
						if (isStopped())
						{
							yield break;
						}
						timeOut = www.error == REQUEST_TIMEOUT;
						error = www.error;
						if (error == null && task.CallbackOnUnityWebRequestDone != null)
						{
							// The task reads the raw answer and reports its success itself.
							task.CallbackOnUnityWebRequestDone(www);
							yield break;
						}
						if (error == null)
						{
							try
							{
								json = NetworkCodec.Decode(www.downloadHandler.text);
							}
							catch (Exception e)
							{
								error = e.Message;
							}
						}
					}

					if (error != null)
					{
						isTimeOut = timeOut;
						isError = !timeOut;
						Logger.Log(string.Format("{0}: {1}", url, error));
						bool showsDialog = isCritical || (timeOut ? (showsDialogOnTimeout && !task.IsSkipTimeOutPopup) : (showsDialogOnFailure && !task.IsSkipHttpStatusErrorPopup));
						if (showsDialog && NetworkUI != null)
						{
							string errorId = timeOut ? ERROR_TIMEOUT : ERROR_COMMUNICATION;
							retryRequested = false;
							returnToTitleRequested = false;
							NetworkUI.OpenRetryAndToTitleErrorPopUp(NetworkUI.GetText("ErrorHeader_" + errorId), NetworkUI.GetText("Error_" + errorId), errorId);
							while (!retryRequested && !returnToTitleRequested && NetworkUI.IsKeepLastRequest())
							{
								yield return null;
							}
							if (retryRequested)
							{
								continue;
							}
						}
						isTimeOut = false;
						isError = false;
						if (!returnToTitleRequested)
						{
							onFailure.Call(timeOut ? NetworkTask.ResultCode.TimeOut : NetworkTask.ResultCode.Error);
						}
						yield break;
					}

					SaveSession(json);
					int result = task.ParseResponse(json);
					if (result == (int)NetworkTask.Result.SUCCESS)
					{
						onSuccess.Call(NetworkTask.ResultCode.Success);
					}
					else
					{
						if (showsDialogOnFailure && !task.IsSkipResultCodeCheckErrorPopup && NetworkUI != null)
						{
							OpenResultCodeErrorPopUp(result);
						}
						onOtherResultCode.Call(result);
					}
					yield break;
				}
			}
			finally
			{
				if (showsLoading && NetworkUI != null)
				{
					NetworkUI.StopLoading();
				}
				connectingUrls.Remove(url);
				connectingCount--;
			}
		}

		/// <summary>
		/// Ends every request under way: each is aborted and reports nothing to its callbacks.
		/// </summary>
		public void StopConnectCoroutine()
		{
			stopCount++;
			foreach (UnityWebRequest www in runningRequests)
			{
				www.Abort();
			}
		}

		/// <summary>
		/// リトライダイアログのリトライボタン
		/// </summary>
		public void Retry()
		{
			retryRequested = true;
		}

		/// <summary>
		/// エラーダイアログのタイトルへ戻るボタン
		/// </summary>
		public void ReturnToTitle()
		{
			returnToTitleRequested = true;
			SoftwareResetBase.SoftwareReset();
		}

		/// <summary>
		/// エラーダイアログのマイページへ戻るボタン
		/// </summary>
		public void GoToMypage()
		{
			if (NetworkUI != null)
			{
				NetworkUI.GoToMypage();
			}
		}

		/// <summary>
		/// Codes of the close-only group get a dialog with a close button, the other system codes
		/// (NetworkUtil.IsSystemError) the server's error dialog; a game's own code is left to the
		/// caller.
		/// </summary>
		private void OpenResultCodeErrorPopUp(int result)
		{
			if (NetworkUI.isCloseDialogGroupError(result))
			{
				NetworkUI.OpenCloseOnlyErrorPopUp(result);
			}
			else if (NetworkUtil.IsSystemError(result))
			{
				NetworkUI.OpenStrictServerErrorPopUp(result);
			}
		}

		/// <summary>
		/// The Params as encrypted JSON, and the headers that name the player.
		/// </summary>
		private UnityWebRequest CreateRequest(NetworkTask task, string url)
		{
			PostParams param = task.Params ?? new PostParams();
			if (string.IsNullOrEmpty(param.viewer_id) && Cute.Certification.ViewerId != 0)
			{
				param.viewer_id = Cute.Certification.ViewerId.ToString();
			}
			var upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(NetworkCodec.Encode(JsonMapper.ToObject(JsonMapper.ToJson(param)))));
			upload.contentType = "text/plain";
			var www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
			www.timeout = _timeOut;
			www.SetRequestHeader(HEADER_UDID, Cute.Certification.Udid);
			www.SetRequestHeader(HEADER_VIEWER_ID, Cute.Certification.ViewerId.ToString());
			www.SetRequestHeader(HEADER_SID, Cute.Certification.SessionId);
			www.SetRequestHeader(HEADER_APP, CustomPreference.Signature);
			return www;
		}

		/// <summary>
		/// The server hands out the session id in data_headers.sid.
		/// </summary>
		private static void SaveSession(JsonData json)
		{
			if (json.Keys.Contains("data_headers") && json["data_headers"].Keys.Contains("sid"))
			{
				Cute.Certification.SessionId = json["data_headers"]["sid"].ToString();
			}
		}
	}
}
