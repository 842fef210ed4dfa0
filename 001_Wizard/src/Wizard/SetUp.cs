/*
 * Boots the game. Start applies a language fallback and loads system text. It then configures the
 * network framework and asset manager, waits for the UI manager, and creates the game manager with
 * its sound data. InitGameSetting loads the home BGM. That load's callback initializes the game
 * manager, loads resident card assets, and builds owned-card, default-deck and custom-deck data.
 * LoadComplete then picks the current deck and sets the global all-done flag. The object survives
 * scene loads and forwards Update to the game manager.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Wizard;
using LitJson;
using System;
using Cute;
using System.Runtime.InteropServices;
using Wizard.ErrorDialog;

namespace Wizard
{
	public class SetUp : MonoBehaviour
	{
		private LitJson.JsonReader defaultReader;
		/// <summary>
		/// Default deck card lists keyed by class chara id. Rebuilt in BuildFirstScene and handed
		/// to the data manager by LoadComplete.
		/// </summary>
		private IDictionary<int, IList<int>> m_DefaultChachedDeckList;
		/// <summary>
		/// Scratch list recreated for each default deck; set to null when that deck has no card
		/// ids.
		/// </summary>
		private IList<int> m_DefaultDeckList;
		/// <summary>
		/// Class chara ids of the default decks, in load order; becomes the data manager's default
		/// deck id list.
		/// </summary>
		private IList<int> m_DefaultClassList;
		/// <summary>
		/// Owned card ids, each listed once, in the order they appear in the load data.
		/// </summary>
		private IList<int> m_OwnCardList;
		/// <summary>
		/// Cached by SetNetworkManager from the toolbox on first use.
		/// </summary>
		private Cute.NetworkManager networkManager;
		/*
		 * デッキコード暗号化
		 * 第一引数：入力文字列
		 * 第二引数：コード/デコード種別(html/base64)
		 * 返却値：暗号化された文字列
		 */
		[DllImport ("DalraTra")]
		public static extern string EncodePost(string input, string opt);

		/*
		 * デッキコード解凍
		 * 第一引数：入力文字列
		 * 第二引数：コード/デコード種別(html/base64)
		 * 返却値：解凍された文字列
		 */
		[DllImport ("DalraTra")]
		public static extern string DecodePost(string input, string opt);

		/*
		 * デコード後の文字列の解放
		 * dll内のstatic変数を解放する
		 */
		[DllImport ("DalraTra")]
		public static extern void DestoryEncodeText();
		[DllImport ("DalraTra")]
		public static extern void DestoryDecodeText();

		/// <summary>
		/// Maps card id to owned count; BuildFirstScene replaces it with a fresh dictionary before
		/// filling it.
		/// </summary>
		private IDictionary<int, int> m_UserOwnCardDataList = new Dictionary<int, int>();

		void Awake()
		{
		}

		/// <summary>
		/// Runs as a coroutine so it can wait frame by frame for the UI manager after the
		/// synchronous setup steps.
		/// </summary>
		IEnumerator Start()
		{
			// Keeps this object alive across scene loads, so Update keeps ticking the game
			// manager.
			DontDestroyOnLoad(this);
			// Registers this instance with ToolboxGame so other code can reach it there.
			ToolboxGame.SetUp = this;

			// 言語設定
			string savedataLanguage = Cute.Toolbox.SavedataManager.GetString("LANG_SETTING", string.Empty);
			// 言語情報がnullの時は日本語で固定
			if (string.IsNullOrEmpty(savedataLanguage))
			{
				// With no saved language, both text and sound fall back to Japanese before system
				// text is first loaded.
				Cute.CustomPreference.SetTextLanguage(Global.LANG_TYPE.Jpn.ToString());
				Cute.CustomPreference.SetSoundLanguage(Global.LANG_TYPE.Jpn.ToString());
			}			
			// System text is created before framework setup and initialized again further down.
			Data.SystemText = new SystemText();
			Data.SystemText.Initialize();

			//ここに初期化
			InitFrameWorkSettings();
			
			//ゲーム毎に参照するConfig系
			Wizard.Data.Initialize();
			// This second initialization runs after InitFrameWorkSettings has applied the saved
			// text language.
			Wizard.Data.SystemText.Initialize();
			Wizard.ErrorDialog.Dialog.Initialize();
			
			// Checks once per frame; InitGameManger runs only once the UI manager is registered.
			while (ToolboxGame.UIManager == null)
			{
				yield return 0;
			}
			
			InitGameManger();
			
			Cute.Toolbox.SceneManager.SceneChangeParameter.KeepAssets = true;
		}

		/// <summary>
		/// Order matters here. Scheme and server settings come first. isPreferenceComplete is
		/// raised before the languages are applied. The title-check request starts last, after the
		/// certificates are set.
		/// </summary>
		public void InitFrameWorkSettings()
		{
			// 通信するサーバスキーム
			Cute.CustomPreference.SetScemeMode(Cute.CustomPreference.eSchemeType.Https);
			Cute.CustomPreference.SetScemeModeCDN(Cute.CustomPreference.eSchemeType.Https);
			Cute.CustomPreference.SetOptionalNodeSceme();
			Cute.CustomPreference.SetSignature("Shadowverse");
			Cute.CustomPreference.SetApplicationServerURL ("app-server.example/app/");
			Cute.CustomPreference.SetResourceServerURL ("cdn-resource.example/");
			Cute.CustomPreference.SetNodeServerURL(string.Empty);
			Cute.CustomPreference.SetDeckBuilderServerURL("deck-portal.example/api/v1/game_api/");
			Cute.CustomPreference.SetAssetBundleFolderName ("AssetBundles/");
			Cute.CustomPreference.SetSoundFolderName ("Sound/");
			Cute.CustomPreference.SetMovieFolderName("Movie/");
			Cute.CustomPreference.SetLocale("Jpn");

			// A saved framerate setting of 0 selects 30 fps; any other value selects 60.
			int frameRate = (PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.FRAMERATE) == 0) ? 30 : 60;
			Cute.Toolbox.QualityManager.SetFrameRate(frameRate);
			Cute.Toolbox.DeviceManager.SetVersionName();
			Cute.Toolbox.AssetManager.AddNoUnloadAssetGroupName("card_shader_common");
			Cute.Toolbox.AssetManager.AddNoUnloadAssetGroupName("card_foil");
			Cute.Toolbox.AssetManager.AddNoUnloadAssetGroupName("effect_md_eff");

			// 言語設定
			string nowLanguage = Cute.Toolbox.SavedataManager.GetString("LANG_SETTING", Global.LANG_TYPE.Jpn.ToString());
			// The saved text language defaults to Japanese. The sound language defaults to the
			// voice language that matches that text language.
			string nowSoundLanguage = Cute.Toolbox.SavedataManager.GetString("LANG_SOUND_SETTING", SwitchLanguage.GetDefaultVoiceLanguage(nowLanguage));

			// Joins the category names with commas and splits them back into an array, e.g. names
			// A and B give "A,B" and then [A, B]. With no categories the split yields one empty
			// string, and a name containing a comma becomes several entries.
			string categoryName = "";
			for(int i = 0; i < AssetBundleEditorTag.categoryNameList.Length; i++)
			{
				if(categoryName != "")
				    categoryName += ',';
			    categoryName += AssetBundleEditorTag.categoryNameList[i].name;
			}
			string[] categoryNames = categoryName.Split(',');
		    Cute.Toolbox.AssetManager.SetCategoryList(categoryNames);
		    Cute.Toolbox.AssetManager.createSavePath ();
		    Cute.Toolbox.AssetManager.createPackagePath ();
		
		    Cute.Toolbox.NetworkManager.NetworkUI = NetworkUI.GetInstance();
		    
		    //ソフトウェアリセット用のデリゲート設定
		    SoftwareReset.setAction ();
		
		    // CustomPreferenceの初期化完了(共通機能として利用するので先に書き出す必要がある)
		    Cute.CustomPreference.isPreferenceComplete = true;
			// The languages are applied only after isPreferenceComplete has been set.
			Cute.CustomPreference.SetTextLanguage(nowLanguage);
			Cute.CustomPreference.SetSoundLanguage(nowSoundLanguage);

			//Certsの設定
		    Cute.Toolbox.NetworkManager.Certification();

		    // Runs the title check with all network checks skipped and no completion callback.
		    StartTitleCheckTask();
		}

		private void StartTitleCheckTask()
		{
			var task = new CheckSpecialTitleTask();
			task.SkipAllNetworkChecks();
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, null, null, null, true, false, false));
		}

		/// <summary>
		/// Second setup phase: caches the network manager reference, then starts the chain that
		/// loads the BGM, the assets and the deck data.
		/// </summary>
		public void InitGameSetting()
		{
			SetNetworkManager();
			WaitSetUp();
		}

		private void InitGameManger()
		{
			// The game manager instance is created and builds its sub-managers on this object
			// before the sound manager is used below.
			GameMgr.CreateIns();
			GameMgr.GetIns().CreateMgrIns(gameObject);

			// サウンド初期化
			GameMgr.GetIns().GetSoundMgr().SetCueInfo();
			GameMgr.GetIns().GetSoundMgr().AssignSe();
			GameMgr.GetIns().GetSoundMgr().CreateBGMList();
		}
		
		private void WaitSetUp()
		{
			StartDownLoad();
		}

		/// <summary>
		/// Card assets and user data are built only from the home BGM load callback, so they follow
		/// that BGM load.
		/// </summary>
		private void StartDownLoad()
		{
			GameMgr.GetIns().GetSoundMgr().LoadBGM(Bgm.BGM_TYPE.HOME, () => 
			{
				StartCoroutine(LoadAssetBundles());
			});
		}

		/// <summary>
		/// Shows a dialog with a single button to reset the game. It then returns at once while
		/// isErrorProc is still false; only when that flag is true and isRetryProc is false does it
		/// run a software reset.
		/// </summary>
		private void errorCallBack()
		{
			UIManager.GetInstance().isErrorProc = false;

			SystemText systemText = Data.SystemText;
			string title = systemText.Get("System_0020");

			if (UIManager.GetInstance().NowOpenDialog != null)
			{
				UIManager.GetInstance().NowOpenDialog.CloseWithoutSelect();
			}

			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(true);
			dialogBase.SetFadeButtonEnabled(false);
			dialogBase.SetTitleLabel(title);
			dialogBase.SetText(Data.SystemText.Get("System_0021"), false);

			dialogBase.SetReturnMsg(UIManager.GetInstance().gameObject, "CommonResetGame", "", "", "");	

			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
			dialogBase.SetButtonText(systemText.Get("System_0006"), null, null);


			UIManager.GetInstance().isRetryProc = false;
			// The body always returns, so this loop acts as a single check rather than a wait.
			while ( ! UIManager.GetInstance().isErrorProc)
			{
				return;
			}
		
			if ( ! UIManager.GetInstance().isRetryProc)
			{
				SoftwareReset.exec(null);
			}
		}

		/// <summary>
		/// Takes the toolbox network manager once; later calls keep the first reference.
		/// </summary>
		private void SetNetworkManager()
		{
			if (networkManager == null)
			{
				networkManager = Cute.Toolbox.NetworkManager;
			}
		}

		/// <summary>
		/// Recreates every per-user collection first, so calling it again does not mix in data from
		/// an earlier load.
		/// </summary>
		public void BuildFirstScene()
		{
			m_DefaultChachedDeckList = new Dictionary<int, IList<int>>();
			m_DefaultClassList = new List<int>();
			m_OwnCardList = new List<int>();
			m_UserOwnCardDataList =  new Dictionary<int, int>();

			// ユーザエンブレムテクスチャをロード
			PlayerStaticData.LoadUserEmblemTexture();

			// ユーザ段位アイコンテクスチャをロード
			PlayerStaticData.LoadUserDegreeTexture();

			// ユーザ国旗テクスチャをロード
			PlayerStaticData.LoadUserCountryTexture();

			// A card id that repeats in the load data keeps its first count: card 10 listed with 2
			// and then 3 stays at 2.
			foreach (UserCard userCardData in Data.Load.data.user_card_list)
			{
				if (!m_UserOwnCardDataList.ContainsKey(userCardData.card_id))
				{
					m_OwnCardList.Add(userCardData.card_id);
					m_UserOwnCardDataList.Add(userCardData.card_id, userCardData.number);
				}
			}

			GameMgr.GetIns().GetDataMgr().SetUserOwnCardData(m_UserOwnCardDataList);
			
			// A new dictionary is assigned before filling, so a class id that repeats among the
			// default decks makes Add throw.
			GameMgr.GetIns().GetDataMgr().m_DefaultDeckDataDict = new Dictionary<int, DeckData>();
			foreach (DefaultDeck defaultDeckData in Data.Load.data.default_deck_list){
				int clasCharaId = defaultDeckData.class_chara_id;
				m_DefaultClassList.Add(clasCharaId);

				// Default decks use the Max format; the deck id and the class id are both the
				// class chara id.
				DeckData deck = new DeckData(Format.Max, false);

				deck.SetDeckID(defaultDeckData.class_chara_id);
				deck.SetDeckSleeveID(3000011L);
				deck.SetDeckName(Data.SystemText.Get("Card_0002"));
				deck.SetDeckIsComplete(true);
				// デフォルトデッキの中にメンテナンスデッキがあるかを見るフラグ
				deck.IsMaintenanceDeck = (defaultDeckData.is_available_deck == (int)CutePetitApi.ApiUtil.UseType.NotUse);
				deck.SetDeckClassID(defaultDeckData.class_chara_id);
				deck.SetDeckIsDefaultDeck(true);

				GameMgr.GetIns().GetDataMgr().m_DefaultDeckDataDict.Add(defaultDeckData.class_chara_id, deck);
				// A new list for each deck, so every cached entry keeps its own list rather than
				// sharing one.
				m_DefaultDeckList = new List<int>();

				// A deck with no card ids is cached as null rather than as an empty list.
				if (defaultDeckData.card_id_array.Length <= 0) 
				{
					m_DefaultDeckList = null;
				} 
				else
				{
					for (int i = 0; i < defaultDeckData.card_id_array.Length; i++)
					{
						m_DefaultDeckList.Add(defaultDeckData.card_id_array[i]);
					}
				}

				// Only the first list for a class id is cached.
				if (!m_DefaultChachedDeckList.ContainsKey(clasCharaId))
				{
					m_DefaultChachedDeckList.Add(clasCharaId, m_DefaultDeckList);
				}
				// ToList gives the deck its own copy, separate from the cached list.
				deck.SetCardIdList(defaultDeckData.card_id_array.ToList());
			}
			GameMgr.GetIns().GetDataMgr().SetCustomDeck(Data.Load.data.UserDeckListRotation, true, Format.Rotation);
			GameMgr.GetIns().GetDataMgr().SetCustomDeck(Data.Load.data.UserDeckListUnlimited, true, Format.Unlimited);
			// Pre-rotation decks are optional in the load data and are set only when present.
			if(Data.Load.data.UserDeckListPreRotation != null)
			{
				GameMgr.GetIns().GetDataMgr().SetCustomDeck(Data.Load.data.UserDeckListPreRotation, true, Format.PreRotation);
			}

			LoadComplete();
		}
		
		/// <summary>
		/// Picks the current deck: the first Rotation deck with cards, otherwise the first
		/// Unlimited deck with cards, otherwise the class 1 default deck. For example, if every
		/// Rotation deck is empty and Unlimited deck 2 is the first with cards, Unlimited deck 2 is
		/// chosen.
		/// </summary>
		private void LoadComplete()
		{
			GameMgr.GetIns().GetDataMgr().SetDefaultCachedDeckList(m_DefaultChachedDeckList);
			GameMgr.GetIns().GetDataMgr().m_DefaultDeckIdList = m_DefaultClassList;
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
			// Set when a deck is found, so the outer loop stops as well.
			bool get = false;

			Format[] formatArray = {Format.Rotation, Format.Unlimited};
			foreach(var format in formatArray)
			{
				for(int j = 0 ; j < dataMgr.GetCustomDeckNum(format); j++)
				{
					DeckData deckData = dataMgr.GetCustomDeck_UsingOffset(format, j);

					// Empty decks are skipped so an empty slot cannot become the current deck.
					if(deckData.IsNoCard()) continue;

					dataMgr.SetPlayerCharaIdBySkinId(deckData.GetSkinId());
					dataMgr.SetCurrentDeckData(deckData.GetCardIdList());
					get = true;
					break;
				}
				// Stops at the first format that has a usable deck; PreRotation is not searched.
				if(get) break;
			}
			if(!get)
			{
				// The fallback needs key 1 in m_DefaultDeckDataDict, or the indexer throws.
				dataMgr.SetPlayerCharaId(dataMgr.m_DefaultDeckDataDict[1].GetDeckClassID());
				// The card list of the default deck for class 1 is used.
				dataMgr.SetCurrentDeckData(dataMgr.m_DefaultDeckDataDict[1].GetCardIdList());
			}
			// Card, sleeve and deck data are initialized after the current deck is chosen, and the
			// global load flag is raised last.
			GameMgr.GetIns().GetDataMgr().InitAllCard();
			GameMgr.GetIns().GetDataMgr().InitAllSleeves();
            GameMgr.GetIns().BuildDeckData();
			Global.IS_LOAD_ALLDONE = true;
		}

		/// <summary>
		/// Runs in order: game manager init, then resident card assets loaded to completion, then
		/// user and deck data built from the load data.
		/// </summary>
		private IEnumerator LoadAssetBundles()
		{
			GameMgr.GetIns().Init();
			yield return StartCoroutine(UIManager.GetInstance().CardLoadResident());
			BuildFirstScene();

			yield break;
		}
		
		//----------------------------------
		// Network
		//----------------------------------
		private void OnUpdateDeckRequestFinished(Cute.NetworkTask.ResultCode error)
		{
			// Reruns only the deck choice and data init from LoadComplete, not the list building
			// in BuildFirstScene; the result code is ignored.
			LoadComplete();
		}

		/// <summary>
		/// Does nothing until InitGameManger has created the manager, then ticks it every frame.
		/// </summary>
		void Update()
		{
			if (GameMgr.GetIns() == null)
			{
				return;
			}
			GameMgr.GetIns().Update();
		}
		
		/// <summary>
		/// Acts only when no language is saved. A supported system language is saved for text, font
		/// and voice, and text and resource paths are rebuilt; otherwise Japanese is saved.
		/// </summary>
		private void SetLanguageData()
		{
			string savedataLanguage = Cute.Toolbox.SavedataManager.GetString("LANG_SETTING", string.Empty);

			// データがセーブされていれば、処理しない
			if ( ! string.IsNullOrEmpty(savedataLanguage))
			{
				return;
			}

			// 日本語と英語のいずれかであれば、それが使われる
			string systemLanguage = Global.GetSystemLanguage();

			// システムで設定している言語が対応言語であれば設定
			if (Global.IsSupportedSystemLanguage(systemLanguage))
			{
				// システムの言語設定で表示する言語タイプをセットする
				savedataLanguage = Global.GetLanguageType(systemLanguage);

				Cute.Toolbox.SavedataManager.SetString("LANG_SETTING", savedataLanguage);
				Cute.Toolbox.SavedataManager.SetString("LANG_FONT", Global.GetFontLangType(savedataLanguage));
				Cute.Toolbox.SavedataManager.SetString("LANG_SOUND_SETTING", SwitchLanguage.GetDefaultVoiceLanguage(savedataLanguage));

				Cute.CustomPreference.SetTextLanguage(Cute.Toolbox.SavedataManager.GetString("LANG_SETTING", string.Empty));
				Cute.CustomPreference.SetSoundLanguage(Cute.Toolbox.SavedataManager.GetString("LANG_SOUND_SETTING", string.Empty));

				// System text is recreated so its strings load in the newly saved language.
				Data.SystemText = new SystemText();
				Data.SystemText.Initialize();

				Cute.CustomPreference.createResourcePath ();

			}
			// システムで設定している言語が日本語、英語のどちらでもなかった時
			if (string.IsNullOrEmpty(savedataLanguage))
			{
				// Reached when the system language is unsupported, because savedataLanguage is
				// still empty at this point.
				Cute.Toolbox.SavedataManager.SetString("LANG_SETTING", Global.LANG_TYPE.Jpn.ToString());
				Cute.Toolbox.SavedataManager.SetString("LANG_FONT", Global.GetFontLangType(Global.LANG_TYPE.Eng.ToString()));
				Cute.Toolbox.SavedataManager.SetString("LANG_SOUND_SETTING", SwitchLanguage.GetDefaultVoiceLanguage(Global.LANG_TYPE.Jpn.ToString()));
				
				Cute.CustomPreference.SetTextLanguage(Cute.Toolbox.SavedataManager.GetString("LANG_SETTING", string.Empty));
				Cute.CustomPreference.SetSoundLanguage(Cute.Toolbox.SavedataManager.GetString("LANG_SOUND_SETTING", string.Empty));
			}
		}
	}
}
