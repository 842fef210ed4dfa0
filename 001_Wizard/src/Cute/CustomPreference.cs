using System;

namespace Cute
{
	/// <summary>
	/// Settings of the framework: server addresses, schemes, folders and languages.
	/// The servers the client calls are a setting of the machine: the environment variable
	/// WIZARD_SERVER gives their host (and port, and scheme if wanted); without it there is no
	/// server and the requests fail. Each address set by the code keeps only its path, so no host
	/// of the code's is ever called.
	/// </summary>
	public static class CustomPreference
	{
		public enum eSchemeType
		{
			Http,
			Https,
		}

		//サーバ設定の環境変数
		public const string SERVER_SETTING = "WIZARD_SERVER";

		private const string NODE_SCHEME = "ws://";
		private const string NODE_WSS_SCHEME = "wss://";

		private static eSchemeType schemeMode = eSchemeType.Https;
		private static eSchemeType schemeModeCDN = eSchemeType.Https;
		private static bool optionalNodeScheme = false;

		private static string applicationServerURL = string.Empty;
		private static string resourceServerURL = string.Empty;
		private static string nodeServerURL = string.Empty;
		private static string deckBuilderServerURL = string.Empty;

		private static string assetBundleFolderName = string.Empty;
		private static string soundFolderName = string.Empty;
		private static string movieFolderName = string.Empty;

		private static string signature = string.Empty;
		private static string locale = "Jpn";
		private static string textLanguage = "Jpn";
		private static string soundLanguage = "Jpn";

		//初期化完了
		public static bool isPreferenceComplete = false;

		//言語ごとのアセットのURL(createResourcePathで作る)
		public static string ResourceURL { get; private set; }

		public static string Signature { get { return signature; } }

		public static void SetScemeMode(eSchemeType type) { schemeMode = type; }
		public static void SetScemeModeCDN(eSchemeType type) { schemeModeCDN = type; }

		/// <summary>
		/// The node address then gets its scheme here (wss:// with https, else ws://) when the
		/// server sends it without one.
		/// </summary>
		public static void SetOptionalNodeSceme() { optionalNodeScheme = true; }

		public static void SetSignature(string sign) { signature = sign; }
		public static void SetApplicationServerURL(string url) { applicationServerURL = url; }
		public static void SetResourceServerURL(string url) { resourceServerURL = url; }
		public static void SetNodeServerURL(string url) { nodeServerURL = url; }
		public static void SetDeckBuilderServerURL(string url) { deckBuilderServerURL = url; }
		public static void SetAssetBundleFolderName(string name) { assetBundleFolderName = name; }
		public static void SetSoundFolderName(string name) { soundFolderName = name; }
		public static void SetMovieFolderName(string name) { movieFolderName = name; }
		public static void SetLocale(string name) { locale = name; }
		public static void SetTextLanguage(string lang) { textLanguage = lang; }
		public static void SetSoundLanguage(string lang) { soundLanguage = lang; }

		public static string GetTextLanguage() { return textLanguage; }
		public static string GetSoundMovieLanguage() { return soundLanguage; }

		public static string GetApplicationServerURL()
		{
			return ToMachineURL(applicationServerURL, SchemeOf(schemeMode));
		}

		public static string GetDeckBuilderServerURL()
		{
			return ToMachineURL(deckBuilderServerURL, SchemeOf(schemeMode));
		}

		private static string GetResourceServerURL()
		{
			return ToMachineURL(resourceServerURL, SchemeOf(schemeModeCDN));
		}

		public static string GetNodeServerURL()
		{
			string scheme = (optionalNodeScheme && schemeMode == eSchemeType.Https) ? NODE_WSS_SCHEME : NODE_SCHEME;
			return ToMachineURL(nodeServerURL, scheme);
		}

		/// <summary>
		/// リソースのURLを言語ごとに作る
		/// </summary>
		public static void createResourcePath()
		{
			ResourceURL = string.Format("{0}{1}{2}/", GetResourceServerURL(), assetBundleFolderName, textLanguage);
		}

		private static string SchemeOf(eSchemeType type)
		{
			return type == eSchemeType.Https ? "https://" : "http://";
		}

		/// <summary>
		/// Puts the machine's server (the setting) in place of the host of url, keeping its path.
		/// With the setting "127.0.0.1:8080", "app-server.example/app/" gives
		/// "https://127.0.0.1:8080/app/"; without it the address has no host.
		/// </summary>
		private static string ToMachineURL(string url, string scheme)
		{
			string server = (Environment.GetEnvironmentVariable(SERVER_SETTING) ?? string.Empty).TrimEnd('/');
			if (server.IndexOf("://", StringComparison.Ordinal) < 0)
			{
				server = scheme + server;
			}

			string path = url ?? string.Empty;
			int schemeEnd = path.IndexOf("://", StringComparison.Ordinal);
			if (schemeEnd >= 0)
			{
				path = path.Substring(schemeEnd + 3);
			}
			int pathStart = path.IndexOf('/');
			path = pathStart >= 0 ? path.Substring(pathStart) : "/";
			return server + path;
		}
	}
}
