using System;
using UnityEngine;
using Wizard;

namespace Cute
{
	/// <summary>
	/// Holds the in-game web view and the area it is drawn in (m_WebViewScreen). The web view is a
	/// native view of the device; this machine has none, so nothing is shown, cached or called
	/// back, and the game's dialogs open pages in the browser instead.
	/// </summary>
	public class WebViewManager : MonoBehaviour
	{
		private static WebViewManager instance;

		//ブラウザ描画先
		public WebViewScreen m_WebViewScreen;

		private Action<string> callback;

		public static WebViewManager getInstance()
		{
			if (instance == null)
			{
				var obj = new GameObject(typeof(WebViewManager).Name);
				GameObject.DontDestroyOnLoad(obj);
				instance = obj.AddComponent<WebViewManager>();
				instance.m_WebViewScreen = obj.AddComponent<WebViewScreen>();
				BoxCollider area = obj.GetComponent<BoxCollider>();
				if (area == null)
				{
					area = obj.AddComponent<BoxCollider>();
				}
				instance.m_WebViewScreen.EditorSetBoxCollieder(area);
			}
			return instance;
		}

		/// <summary>
		/// Receives the URLs that the page asks the game to handle.
		/// </summary>
		public void SetCallback(Action<string> onCallback)
		{
			callback = onCallback;
		}

		public void DestroyWebView()
		{
		}

		public void CacheClear()
		{
		}
	}
}
