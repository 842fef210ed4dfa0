/**
 *  @file GenerateDeckImageTask.cs
 *  @brief デッキ画像作成
 */

using UnityEngine;
using System.Text;
using Cute;
using Wizard;

namespace Wizard
{
	/// デッキ画像作成クラス
	public class GenerateDeckImageTask : BaseTask
	{
		public class GenerateDeckCodeTaskParam : BaseParam
		{
			public int   clan;
			public int	deck_format;
			public int[] cardID;
			public int[] phantomCardID;
		};

		public GenerateDeckImageTask()
		{
			type = global::ApiType.Type.GenerateDeckImage;
			// The finished web request goes to HandleResponseData, which fills TwitterMessage and
			// ImageBytes and then reports success.
			CallbackOnUnityWebRequestDone = HandleResponseData;
		}

		/// <summary>
		/// Response header that carries the share message as base64-encoded UTF-8 text.
		/// </summary>
		private const string HEADER_TWITTER_KEY = "X-TWITTER-MESSAGE";

		public override string Url
		{
			get
			{
				// A system text entry fills the {0} slot of this api's path template, and the
				// result is appended to the deck builder server URL.
				string locale = Data.SystemText.Get("System_0045");
				string api = string.Format(ApiType.ApiList[type], locale);
				string url = string.Format("{0}{1}", CustomPreference.GetDeckBuilderServerURL(), api);
				return url;
			}
		}

		public byte[] ImageBytes { get; private set; }
		public string TwitterMessage { get; private set; }

		/// パラメータ設定
		public void SetParameter(int clan_id, GenerateDeckCodeTask.SubmitDeckType type, int[] card_id_array, int[] phantomCardIdList = null)
		{
			// リクエストパラメータ情報を保持しておく
			GenerateDeckCodeTaskParam param1 = new GenerateDeckCodeTaskParam();
			param1.clan = clan_id;
			// The parameter named type hides the task's type field inside this method, so this
			// casts the SubmitDeckType argument to the integer sent as deck_format.
			param1.deck_format = (int)type;
			param1.cardID = card_id_array;
			param1.phantomCardID = phantomCardIdList;

			Params = param1;
		}

		private void HandleResponseData(UnityEngine.Networking.UnityWebRequest www)
		{
			// Twitterメッセージを取得しておく
			string twitterMessageEncoded;
			if (www.GetResponseHeaders().TryGetValue(HEADER_TWITTER_KEY, out twitterMessageEncoded))
			{
				// FromBase64String throws on malformed text; when the header is absent,
				// TwitterMessage keeps its prior value.
				byte[] twitterMessageBytes = System.Convert.FromBase64String(twitterMessageEncoded);
				TwitterMessage = Encoding.UTF8.GetString(twitterMessageBytes);
			}

			// 画像を保存
			SaveImageToBytes(www);

			// Successとして完了処理を呼ぶ
			if (CallbackOnSuccess != null)
			{
				// Called only after the message and image are stored, so a listener can read both.
				CallbackOnSuccess(ResultCode.Success);
			}
		}

		private void SaveImageToBytes(UnityEngine.Networking.UnityWebRequest www)
		{
			// The 1x1 size is a placeholder: LoadImage resizes the texture to the downloaded
			// image, which is re-encoded as PNG before the texture is destroyed to release it.
			var texture = new UnityEngine.Texture2D(1, 1);
			texture.LoadImage(www.downloadHandler.data);
			ImageBytes = texture.EncodeToPNG();
			UnityEngine.GameObject.Destroy(texture);
		}
	};
}
