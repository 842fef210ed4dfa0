/*
 * Shares text to Twitter through a dialog whose button opens a tweet intent URL in the browser.
 * The image variants first get an image file in place: by screenshot, by download, from an
 * existing path, or from bytes returned by a deck-image network task. Each then polls for that
 * file for up to TIMEOUT seconds before calling Post. A loading indicator stays open meanwhile and
 * is closed on success or by the error handler. Generated images all use the same relative file
 * name, so overlapping shares overwrite each other's file. Only text, url and tags reach the
 * intent URL.
 */
using UnityEngine;
using Wizard;
using Wizard.ErrorDialog;
using System.Collections;
using System.IO;
using Cute;

public class Twitter : MonoBehaviour
{
	//----------------------------------
	// Internal
	//----------------------------------
	private const string UNITY_CLASS = "com.unity3d.player.UnityPlayer";
	private const string UNITY_ACTIVITY = "currentActivity";

	/// <summary>
	/// Placeholders are text, url and hashtags, in that order; MakeIntentUrl escapes each value
	/// before filling them in.
	/// </summary>
	private const string TWITTER_URL = "http://twitter.com/intent/tweet?text={0}&url={1}&hashtags={2}";

	//画面キャプチャは一意なファイル名が指定できないがまぁいい
	private const string SAVED_IMAGE_NAME = "image_saved.png";
	/// <summary>
	/// Numeric code given to the error dialog for any failure that is not a timeout.
	/// </summary>
	private const int ERROR_CODE_UNKNOWN = 102;

	/// <summary>
	/// Compared with the second comma-separated field of the string passed to OnResult; a different
	/// value makes OnResult return early.
	/// </summary>
	public const int REQUEST_CODE = 555;

	/// <summary>
	/// Seconds waited by both DownloadImage and CheckFileExistsAndExecute, measured with Time.time,
	/// so it counts scaled game time.
	/// </summary>
	private const float TIMEOUT = 20f;

	/// <summary>
	/// Holds the deck-image task from its creation in StartTweet until GetImageResponse has read
	/// its bytes and message.
	/// </summary>
	private Wizard.GenerateDeckImageTask _task;

	private const string OBJECT_NAME = "TwitterShareObject";

	void Start()
	{
		// Replaces whatever name the object had in the scene with one fixed name.
		this.gameObject.name = OBJECT_NAME;
	}
	//----------------------------------
	// Public
	//----------------------------------
	public static void Logout(System.Action callback = null)
	{
	}

	/// <summary>
	/// Skips any image wait and shows the share dialog at once.
	/// </summary>
	public void TweetWithoutImage(string text, string url, string tags)
	{
		Post(text, url, tags, null);
	}

	public void TweetWithScreenshot(string text, string url, string tags)
	{
		// Unity does not write the screenshot file immediately, which is why the file is polled
		// below instead of used right away.
		ScreenCapture.CaptureScreenshot(SAVED_IMAGE_NAME);
		string imageFilename = GetImagePath();

		UIManager.GetInstance().createInSceneCenterLoading(true, false, true);
		StartCoroutine(CheckFileExistsAndExecute(() => {
			Post(text, url, tags, imageFilename);
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		}, imageFilename, isTimeout => {
			// The file checker only ever reports false here, so a missing screenshot shows the
			// unknown-error dialog.
			CloseLoadingAndShowErrorDialog(isTimeout);
		}));
	}

	/// <summary>
	/// Chains two coroutines: DownloadImage writes the PNG and then runs success, which starts the
	/// file check, then Post, then the optional callback.
	/// </summary>
	public void TweetWithDownloadImage(string text, string url, string tags, string imageUrl, System.Action callback = null)
	{
		string imageFilename = GetImagePath();

		UIManager.GetInstance().createInSceneCenterLoading(true, false, true);

		System.Action success = delegate() {
			StartCoroutine(CheckFileExistsAndExecute(() => {
				Post(text, url, tags, imageFilename);
				UIManager.GetInstance().closeInSceneCenterLoading(true, false);
				if (callback != null)
				{
					callback();
				}

			}, imageFilename, isTimeout => {
				CloseLoadingAndShowErrorDialog(isTimeout);
			}));
		};
		// The error handler is passed as a method group that matches Action<bool>; on this path
		// the timeout flag can be true.
		StartCoroutine(DownloadImage(imageUrl, imageFilename, success, CloseLoadingAndShowErrorDialog));
	}

	/// <summary>
	/// Posts with an empty url. The callback runs only if the file at imagePath appears before the
	/// timeout.
	/// </summary>
	public void TweetWithSavedImage(string text, string hashtags, string imagePath, System.Action callback = null)
	{
		UIManager.GetInstance().createInSceneCenterLoading(true, false, true);
	
		StartCoroutine(CheckFileExistsAndExecute(() => {
			Post(text, string.Empty, hashtags, imagePath);
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
			if (callback != null)
			{
				callback();
			}
		}, imagePath, isTimeout => {
			CloseLoadingAndShowErrorDialog(isTimeout);
		}));
	}

	//----------------------------------
	// Private
	//----------------------------------
	private static string MakeIntentUrl(string text, string url, string tags)
	{
		return string.Format(TWITTER_URL, WWW.EscapeURL(text), WWW.EscapeURL(url), WWW.EscapeURL(tags));
	}

	/// <summary>
	/// Builds a single line from text, url and comma-separated tags: text "Hi", url "u" and tags
	/// "a,,b" give "Hi u #a #b", because empty tag entries are removed.
	/// </summary>
	private static string FormatText(string text, string url, string tags)
	{
		if (!string.IsNullOrEmpty(url))
		{
			text += " " + url;
		}	
		if (!string.IsNullOrEmpty(tags))
		{
			var tagList = tags.Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			foreach(var tag in tagList)
			{
				text += " #" + tag;
			}
		}
		return text;
	}

	private void ShowDialogUrl(string text, string url, string tags)
	{
		// The current back-key flag is kept so OnClose can restore it after the dialog has forced
		// it on.
		bool beforeKeyEnable = GameMgr.GetIns().GetInputMgr().isBackKeyEnable;
		GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
		
		var texts = Wizard.Data.SystemText;

		var dialog = UIManager.GetInstance().CreateDialogClose(false);
		dialog.SetTitleLabel(texts.Get("Card_0161"));
		dialog.SetText(texts.Get("Common_0208"), false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(texts.Get("Dia_Web_001_Button"), null, null);
		// The first button opens the intent URL built from the unformatted text, url and tags.
		dialog.onPushButton1 = () => {
			Application.OpenURL(MakeIntentUrl(text, url, tags));
		};
		dialog.OnClose = () => {
			GameMgr.GetIns().GetInputMgr().isBackKeyEnable = beforeKeyEnable;
		};
	}

	private void Post(string text, string url, string tags, string imageFilename)
	{
		ShowDialogUrl(text, url, tags);
	}

	private IEnumerator DownloadImage(string url, string filename, System.Action action, System.Action<bool> onError)
	{
		using (WWW www = new WWW(url)) {
			// Yielding the WWW waits for the request to finish, so when the loop below runs,
			// isDone is normally already true.
			yield return www;

			bool isTimeout = false;
			float startDownloadTime = Time.time;
			while (!www.isDone && !isTimeout)
			{
				isTimeout = (Time.time - startDownloadTime) > TIMEOUT;
				yield return null;
			}

			// On a request error or a timeout, onError gets the timeout flag and the coroutine
			// stops before any file is written.
			if (www.error != null || isTimeout) {
				onError(isTimeout);
				www.Dispose();
				yield break;
			}

			// The downloaded image is copied into a new texture so it can be re-encoded as PNG,
			// whatever format the server sent.
			Texture2D texture = new Texture2D(www.texture.width, www.texture.height);
			www.LoadImageIntoTexture(texture);
			www.Dispose();

			byte[] bytes = texture.EncodeToPNG();
			// Only the PNG bytes are needed, so the temporary texture is destroyed right after
			// encoding.
			Destroy(texture);
			
			// Writes to the shared relative image path, replacing any earlier share image, and
			// only then signals success.
			File.WriteAllBytes(filename, bytes);

			action();
		}
	}

	/// <summary>
	/// Checks once per frame until the file exists or TIMEOUT passes. The final File.Exists call
	/// decides the outcome, so a file that appears on the last frame still counts.
	/// </summary>
	private IEnumerator CheckFileExistsAndExecute(System.Action onFileExists, string filePath, System.Action<bool> onError)
	{	
		bool isFileTimeout = false;
		float startWaitTime = Time.time;
		while(!File.Exists(filePath) && !isFileTimeout) {
			isFileTimeout = (Time.time - startWaitTime) > TIMEOUT;
			yield return null;
		}

		if (File.Exists(filePath))
		{
			onFileExists();
		}
		else
		{
			// Always reports false, so a file wait that runs out shows the unknown-error dialog
			// rather than the timeout one.
			onError(false);
		}

		yield break;
	}

	/// <summary>
	/// Returns SAVED_IMAGE_NAME unchanged, a relative path that System.IO resolves against the
	/// process working directory.
	/// </summary>
	private static string GetImagePath()
	{
		string path = string.Empty;
		path += SAVED_IMAGE_NAME;

		return path;
	}

	/// <summary>
	/// Closes the loading indicator first. A timeout then shows the string-keyed timeout error;
	/// anything else shows ERROR_CODE_UNKNOWN.
	/// </summary>
	private void CloseLoadingAndShowErrorDialog(bool isTimeout)
	{
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		if (isTimeout)
		{
			Wizard.ErrorDialog.Dialog.Create("TIMEOUT_NORETRY");
		}
		else
		{
			Wizard.ErrorDialog.Dialog.Create(ERROR_CODE_UNKNOWN);
		}
	}

	/// <summary>
	/// Plays the button sound, then starts the two-request deck image flow.
	/// </summary>
	public void TweetDataFromPortal(int[] cardIds, CardBasePrm.ClanType clan, GenerateDeckCodeTask.SubmitDeckType submitType, int[] phantomCardIdList)
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        StartTweet(cardIds, clan, submitType, phantomCardIdList);
	}

	private void StartTweet(int[] cardIds, CardBasePrm.ClanType clan, GenerateDeckCodeTask.SubmitDeckType submitType, int[] phantomCardIdList)
	{
		// The loading indicator opened here is closed on GetImageResponse's success path or by the
		// error handler.
		UIManager.GetInstance().createInSceneCenterLoading(false, false, true);

		// Runs when the maintenance task completes. It starts the image task whatever the result
		// code, since r is not inspected.
		System.Action<Cute.NetworkTask.ResultCode> onCompleteTask = (r) => {

			_task = new GenerateDeckImageTask();
			_task.SetParameter((int)clan, submitType, cardIds, phantomCardIdList);
			// GetImageResponse is passed the result code but reads _task regardless of its value.
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(_task, GetImageResponse, null, null, false, false, true));
		};
		var task = new GenerateDeckImageMaintenanceTask();
		StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, onCompleteTask, null, null, true, false, true));
	}

	private void GetImageResponse(Cute.NetworkTask.ResultCode error)
	{
		string imageFilename = GetImagePath();
		// The bytes are written synchronously before the existence check, so that check normally
		// passes on its first frame.
		File.WriteAllBytes(imageFilename, _task.ImageBytes);

		string text = _task.TwitterMessage;
		// The message was copied to a local first, so the closure below does not depend on _task
		// after it is cleared.
		_task = null;

		StartCoroutine(CheckFileExistsAndExecute(() => {
			Post(text, string.Empty, string.Empty, imageFilename);
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		}, imageFilename, isTimeout => {
			CloseLoadingAndShowErrorDialog(isTimeout);
		}));

	}

	
	/// <summary>
	/// Expects "status" or "status,requestCode"; for example "0,555" passes the request check and
	/// then 0 is compared with SHAREDATA.SUCCESS. A non-numeric field makes int.Parse throw.
	/// </summary>
	public void OnResult(string result)
	{
		// モーダルダイアログを出すために入力デバイスをロック
		var beforeKeyEnable = GameMgr.GetIns().GetInputMgr().isBackKeyEnable;
		GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;

		var dialog = UIManager.GetInstance().CreateDialogClose(false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		var texts = Wizard.Data.SystemText;
		dialog.SetTitleLabel(texts.Get("Dia_Share_005"));

		// レスポンスコードの解析
		var splitResult = result.Split(',');

		// レクエストコードが違えばだめ
		if (splitResult.Length > 1 && int.Parse(splitResult[1]) != REQUEST_CODE)
		{
			return;
		}

		// Only the status field picks the message: success text for SUCCESS, failure text for any
		// other value.
		if ( int.Parse(splitResult[0]) == (int)Global.SHAREDATA.SUCCESS )
		{
			dialog.SetText(texts.Get("Dia_Share_001"), false);
		}
		else
		{
			dialog.SetText(texts.Get("Dia_Share_002"), false);
		}

		dialog.OnClose = () => {
			// 入力デバイスのロックを解除して操作できるようにする
			GameMgr.GetIns().GetInputMgr().isBackKeyEnable = beforeKeyEnable;
		};
	}
}
