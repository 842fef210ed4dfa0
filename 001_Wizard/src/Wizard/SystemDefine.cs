/*
 * Holds compile-time constants for the game: server endpoints and the schemes handed to the SDK,
 * default locale and language, frame-rate bounds, and resource folder paths.
 */
using UnityEngine;
using Cute;

namespace Wizard
{
public class SystemDefine
{
	/////////////////////
	// Global

	// server desc
	public const string _applicationServerUrl = "app-server.example/game/";											//	Applicationサーバー
	/// <summary>
	/// Endpoints are stored without a scheme. The scheme constants below supply it.
	/// </summary>
	public const string _resourceServerUrl	  = "cdn-server.example/";											//	Manifest、Bundleサーバー
	public const string _nodeServerUrl        = "node-server.example:13560/socket.io/";							//  通信対戦に利用するNodeサーバー
	public const string _deckBuilderUrl       = "deck-portal.example/api/v1/game_api/";							// デッキビルダー

	public const CustomPreference.eSchemeType _scheme		  = CustomPreference.eSchemeType.Https;				//	SDKに渡すスキーム.
	/// <summary>
	/// Both a plain and a secure WebSocket prefix are kept for the node server address.
	/// </summary>
	public const string _nodeServerScheme                     = "ws://";
	public const string _nodeWssServerScheme                  = "wss://";
	public const CustomPreference.eSchemeType _schemeCDN	  = CustomPreference.eSchemeType.Https;			//	SDKに渡すスキーム.

	// default UI show setting
	public const string _localePref							  = "Jpn";										//	Localizeの初期状態

	//　UIの言語設定
	public const string _languagePref						  = "Jpn";										//	Languageの初期状態

	// framerate
	public const int _defaultFrameRate		= 30;
	/// <summary>
	/// The default and the minimum are both 30, so the default is also the floor.
	/// </summary>
	public const int _maxFrameRate			= 60;
	public const int _minFrameRate			= 30;

	// resource setting
	public const string _resourceFolderRoot			= "/_WizardResources/Resources/";
	/// <summary>
	/// Each subfolder name ends with a slash so it can be joined directly to the resource root.
	/// </summary>
	public const string _assetBundleFolder			= "AssetBundles/";
	public const string _soundFolder				= "Sound/";
	public const string _movieFolder				= "Movie/";
}
}
