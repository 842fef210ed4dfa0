using System;
using System.Collections;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// The player's identity towards the server: the device's udid (made on first start), the
	/// viewer id and short udid that sign-up hands out (all three kept in PlayerPrefs), and the
	/// session id of the current run. Login signs up when there is no viewer id yet, then runs
	/// the game-start check.
	/// </summary>
	public class Certification
	{
		private const string UDID_KEY = "CUTE_UDID";
		private const string VIEWER_ID_KEY = "CUTE_VIEWER_ID";
		private const string SHORT_UDID_KEY = "CUTE_SHORT_UDID";

		private static readonly Base64str base64 = new Base64str("utf-8");

		public static string Udid
		{
			get { return PlayerPrefs.GetString(UDID_KEY, string.Empty); }
			set { PlayerPrefs.SetString(UDID_KEY, value); PlayerPrefs.Save(); }
		}

		public static int ViewerId
		{
			get { return PlayerPrefs.GetInt(VIEWER_ID_KEY, 0); }
			set { PlayerPrefs.SetInt(VIEWER_ID_KEY, value); PlayerPrefs.Save(); }
		}

		public static int ShortUdid
		{
			get { return PlayerPrefs.GetInt(SHORT_UDID_KEY, 0); }
			set { PlayerPrefs.SetInt(SHORT_UDID_KEY, value); PlayerPrefs.Save(); }
		}

		public static string SessionId = string.Empty;

		public static string GetEncodedViewerId()
		{
			return Uri.EscapeDataString(base64.Encode(ViewerId.ToString()));
		}

		public static string GetEncodedShortUdid()
		{
			return Uri.EscapeDataString(base64.Encode(ShortUdid.ToString()));
		}

		public static string GetEncodedSessionId()
		{
			return Uri.EscapeDataString(base64.Encode(SessionId));
		}

		/// <summary>
		/// ログイン: sign-up when needed, then the game-start check, after which
		/// BootNetwork.IsDoneGameStartCheck is set.
		/// </summary>
		public IEnumerator Login()
		{
			if (string.IsNullOrEmpty(Udid))
			{
				Udid = Guid.NewGuid().ToString();
			}

			NetworkManager manager = Toolbox.NetworkManager;
			if (ViewerId == 0)
			{
				var signUp = new SignUpTask();
				signUp.SetParameter();
				yield return manager.StartCoroutine(manager.Connect(signUp));
				// Without a viewer id the manager's dialog has told the player; nothing goes on.
				if (ViewerId == 0)
				{
					yield break;
				}
			}

			var check = new GameStartCheckTask();
			check.SetParameter();
			yield return manager.StartCoroutine(manager.Connect(check, code =>
			{
				if (Toolbox.BootNetwork != null)
				{
					Toolbox.BootNetwork.IsDoneGameStartCheck = true;
				}
			}));
		}
	}
}
