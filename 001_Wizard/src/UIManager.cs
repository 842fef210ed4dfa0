using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

using Cute;
using Wizard;
using Wizard.Battle.View.Vfx;
using Wizard.UI.ReportToManagement;

/// <summary>
/// Awake registers this component as ToolboxGame.UIManager, so every static helper below that calls
/// GetInstance() works on this same object; a second UIManager would overwrite that registration in
/// its own Awake.
/// </summary>
public class UIManager : MonoBehaviour, IManager {
	public const int FLICK_LOWER_LIMIT_X = 50;

	[SerializeField]
	private Wizard.Footer prefabFooter;
	/// <summary>
	/// Built on first access of the _Footer property from prefabFooter under m_myPageUICameraObj;
	/// DisposeFooterMenu destroys it and sets it to null, so the next access builds a fresh one.
	/// </summary>
	private Wizard.Footer m_Footer;				// フッターメニュー

	[SerializeField]
	private GameObject m_myPageUICameraObj;

	/// <summary>
	/// Template cloned by InstantiateDialogOriginalClose for every dialog; when it is not assigned,
	/// a bare "Dialog" GameObject with a DialogBase component is made instead.
	/// </summary>
	[SerializeField]
	private DialogBase dialogOriginalClose;
	/// <summary>
	/// Input area template that CreateInputDialogClose adds as a child of the dialog; its local
	/// position is copied onto the clone.
	/// </summary>
	[SerializeField]
	private NguiObjs dialogInputOriginalClose;
	[SerializeField]
	private Wizard.DrumrollDialog _dialogDrumrollOriginal;

	[SerializeField]private GameObject roomIdInputObj;

	/// <summary>
	/// Every dialog made by CreateDialogClose, CreateInputDialogClose and
	/// CreateDialogBaseOpenCardDetail is appended here, so order of creation is order on the list.
	/// Destroyed dialogs stay in the list as Unity-null entries until NowOpenDialog prunes them;
	/// dialogAllClear replaces the whole list.
	/// </summary>
	private List<DialogBase>	dialogObjList;

	/// <summary>
	/// Parent for ordinary dialogs; Awake makes a plain "FrontLayer" object with a Camera when
	/// nothing is assigned, and frontCamera is read from it.
	/// </summary>
	[SerializeField]
	private GameObject frontLayer;
	/// <summary>
	/// Parent for dialogs created with isSystem true, such as the quit and escape menus.
	/// </summary>
	[SerializeField]
	private GameObject SystemLayer;
	private Camera frontCamera;


	/// <summary>
	/// Alpha value passed to FadeIn by createInSceneLoading, the center, matching and battle
	/// overlays.
	/// </summary>
	private const float LOADINGINSCENE_ALPHA = 1.0f;
	/// <summary>
	/// Fade-in duration for the plain in-scene overlay; the center, matching and battle overlays
	/// pass 0.5f instead.
	/// </summary>
	private const float LOADINGINSCENE_PANELFADEINDUR = 0.1f;
	[SerializeField]
	private LoadingBase LoadingInDownLoad;
	/// <summary>
	/// The one live instance of the download loading screen, made by createLoding and driven by
	/// fadeOutLoading and closeLoding.
	/// </summary>
	private LoadingBase LoadingObjInDownLoad;
	[SerializeField]
	private LoadingInScene lodingInScene;
	/// <summary>
	/// Single instance of the plain in-scene loading overlay, created on the first
	/// createInSceneLoading call and reused afterwards; Awake clears it to null.
	/// </summary>
	private LoadingInScene lodingInSceneObj;
	//解除するまでは強制
	private bool loadingInSceneForce;
	// The end of a change of screen leaves it open (closed only when asked).
	private bool loadingInSceneNoAutoOff;

	/// <summary>
	/// Sticky flag for the center overlay, kept the same way as loadingInSceneForce: once true it
	/// survives later create calls and only a forced close, or a close while it is false, clears
	/// it.
	/// </summary>
	private bool loadingInSceneCenterForce;
	[SerializeField]
	private LoadingInScene lodingInSceneCenter;
	/// <summary>
	/// Single center overlay instance, created on the first createInSceneCenterLoading call.
	/// </summary>
	private LoadingInScene lodingInSceneCenterObj;
	//マッチング用の表示
	[SerializeField]
	private LoadingInScene lodingInSceneMatching;
	/// <summary>
	/// Single matching overlay instance, created on the first createInSceneLoadingMatching call.
	/// </summary>
	private LoadingInScene lodingInSceneMatchingObj;
	//バトル戦用の表示
	[SerializeField]
	private LoadingInScene lodingInSceneBattle;
	/// <summary>
	/// Single battle overlay instance; Decrement_LockCountChangeView closes it at the end of a
	/// scene change unless the battle manager reports recovery.
	/// </summary>
	private LoadingInScene lodingInSceneBattleObj;
	//ネットワークエラーのときの表示
	[SerializeField]
	private LoadingInScene notNetwork;
	/// <summary>
	/// Single network error overlay instance, created by createInSceneNotNetwork and faded out by
	/// closeInSceneNotNetwork.
	/// </summary>
	private LoadingInScene notNetworkObj;

	//create時点で親となるprefab
	[SerializeField]
	private GameObject LoadingLayer;
	//NotTouch

	[SerializeField]
	private GameObject NotTouchOriginal;
	/// <summary>
	/// Clone of NotTouchOriginal under creatSceneUIPoint, made by creatNotTouch; IsTouchable
	/// reports false while it is active.
	/// </summary>
	private GameObject NotTouch;

	[SerializeField]
	private FadeManager feadOriginal;
	/// <summary>
	/// Single FadeManager instance placed under LoadingLayer by CreatFadeObj; CreatFadeOpen,
	/// CreatFadeClose and CreatFadeBlack all drive this one object.
	/// </summary>
	private FadeManager nowFadeObj;

	//create時点で親となるprefab
	[SerializeField]private GameObject MyPageLayer;

	/// <summary>
	/// Public scene references read by other code; UIRootLoadingTransform is also the parent used
	/// by createRankWinnerReward.
	/// </summary>
	[SerializeField]
	public UIRoot UIManagerRoot;
	[SerializeField]
	public Transform UIRootLoadingTransform;
	[SerializeField]
	public Camera UIRootLoadingCamera;

	[SerializeField] private UIRoot _UIRootSystem;

	[SerializeField] private GameObject _support;
	[SerializeField] private DialogReportToManagement _reportToManagementDialogParts;
	[SerializeField] private Wizard.RewardBase _rewardBase;
	[SerializeField] public GameObject _lotteryApplyPrefab;
	[SerializeField] private Wizard.RankWinnerReward _rankWinnerReward;
	[SerializeField] private GameObject _preventTouchCollider;

	//  アカウント引き継ぎ関連
	private UpdateSocialAccountTask _updateSocialAccountTask;

	// UI 用 CardObj管理クラス
	private UIBase_CardManager uiCardManager;

	/// <summary>
	/// Template handed to TopBar.Create by CreateTopBar.
	/// </summary>
	[SerializeField]
	private NguiObjs OriginalTopBar;

	[SerializeField]
	private GameObject FirstTipsPrefab;
	/// <summary>
	/// Last tips object made by StartFirstTips; each call replaces the reference, and
	/// IsActiveFirstTips reports on the newest one only.
	/// </summary>
	private GameObject FirstTipsObject;

	[SerializeField]
	private GameObject VideoHostingSettingRootPrefab;
	[SerializeField]
	private GameObject VideoHostingHUDPrefab;
	/// <summary>
	/// Single HUD instance, created on demand by CreateVideoHostingHUD and cleared by
	/// DestroyVideoHostingHUD.
	/// </summary>
	private VideoHostingHUD VideoHostingHUDObject;

	[SerializeField]
	private GameObject _legendCrystalBuyDialogPrefab;

	/// <summary>
	/// Created in Awake and advanced once per frame from Update; it starts from the saved
	/// resolution settings.
	/// </summary>
	private WindowResize _windowResize;
	/// <summary>
	/// True from the moment openItemList builds the purchase dialog until that dialog's OnClose
	/// runs.
	/// </summary>
	public bool IsCrystalDialogExe;

	/***************
	* キーコンフィグのメニューを閉じるために保存する変数
	***************/
	private DialogBase _keyOpenMenuDialog;

	/// <summary>
	/// CreateTopBar appends each top bar's labels here; UpDateCrystalNum and UpDateRupyNum rewrite
	/// every entry that still exists and skip destroyed ones.
	/// </summary>
	public IList<UILabel>	m_CrystalLabelList = new List<UILabel>();
	public IList<UILabel>	m_RupyLabelList = new List<UILabel>();

	[SerializeField]
	public DeckCreateMenuUI _deckCreateMenuOriginal;
	[SerializeField]
	private SwitchLanguage _switchLanguageOriginal;
	[SerializeField]
	private BuyCrystal buyCrystalOriginal;
	[SerializeField]
	private FriendBase friendBaseOriginal;

	/// <summary>
	/// Number of pending steps in the current scene change. ChangeViewScene resets it to zero; each
	/// step adds one and takes it away when done, and Decrement_LockCountChangeView runs the
	/// completion work when it reaches zero. IsLocked reports whether any step is still pending.
	/// </summary>
	private int m_LockCountOnChangeView;
	/// <summary>
	/// Music started when the scene change completes; reset to NONE by ChangeViewScene and set only
	/// when ChangeViewScene_Bgm finds a new track list.
	/// </summary>
	private Bgm.BGM_TYPE m_BgmOnChangeView;
	/// <summary>
	/// Multicast callback run once when the lock count reaches zero and then cleared;
	/// ChangeViewScene, OnReadyViewScene and the fade-in request all add to it.
	/// </summary>
	private Action m_OnFinishChangeView;
	private List<UnityEngine.Object[]> assetBundleDatas;

	/// <summary>
	/// NGUI color tags that can be placed in label text to switch its color.
	/// </summary>
	public const string YELLOW_COLOR = "[ffca45]";
	public const string WHITE_COLOR = "[ffffff]";

	private const float FLICK_THRESHOLD = 50f;
	private const float TOUCH_INVALID_TIME = 1f;
	private const int NICONICO_NOTIFICATION_URLDIALOG_DEPTH = 3000;
	private const int URL_DIALOG_DEPTH = 3000;
	private const int LOOT_BOX_DIALOG_DEPTH = 3000;
	private const float CHANGEVIEWSCENE_WAITTIME = 0.5f;

	/// <summary>
	/// isNoAvailMemory stops CreateDialogClose and the loading overlay methods: they return null or
	/// do nothing while it is true. isErrorProc and isRetryProc are set by CommonRetry and
	/// CommonResetGame.
	/// </summary>
	public bool isErrorProc;
	public bool isRetryProc;
	public bool isNoAvailMemory;

	/// <summary>
	/// Static so the quit state outlives any single UIManager; read by WantsToQuit and, through
	/// CanQuit, by the BestHTTP quit hook registered in Awake.
	/// </summary>
	private static bool _canQuit = false;

	public UIRoot UIRootSystem
	{
		get { return _UIRootSystem; }
	}

	public DialogBase QuitDialog
	{
		get { return _quitDialog; }
	}

	public static bool CanQuit
	{
		get { return _canQuit; }
	}

	public bool isBattleRecovery { get; set; }
	public bool isRecoveryRetire { get; set; }
	public bool IsRoomRecovery { get; set; }

	/***************
	* 終了する
	***************/
	public static void ApplicationQuit()
	{
		// Setting the flag first makes WantsToQuit take its early branch and end the process
		// instead of asking the player with the quit dialog.
		_canQuit = true;
		Application.Quit();
	}

	/***************
	* エスケープキーとウインドウサイズの処理
	***************/
	void Update()
	{
		// Runs every frame: Escape handling first, then the window size check.
		HandleEscapeDialog();
		_windowResize.Update();
	}

	private DialogBase _quitDialog;
	private const int QUIT_DIALOG_SORTING_ORDER = 3;

	/***************
	* フォーカスの状態
	***************/
	public bool ApplicationHasFocus
	{
		// Reads the FocusMgr that Awake makes sure exists.
		get{ return FocusMgr.HasFocus; }
	}

	/*=====================================<Loading>=====================================*/

	private UnityEngine.GameObject[]	RootObjects;

	// UIで使うAssetbundleを読み込む
	public string GetSceneAssetPath(UIManager.AssetBundleNames assetname, string singlebundlename = ""
		, bool isload = false)
	{
		// Returns one of two kinds of path. With isload true it is the path of the atlas prefab
		// inside its bundle, a fixed folder plus the enum name, or singlebundlename when one is
		// given. With isload false it is the bundle file name: "ui_" or "uilang_" plus the
		// lowercased name plus ".unity3d". Callers pair them: bundles are loaded by file name and
		// the atlas prefab is then read by in-bundle path. Example: Ranking gives
		// "ui_ranking.unity3d" for loading and "Ui/TextureAtlas/Ranking/Ranking" for the prefab.
		string savePath = string.Empty;

		if (isload)
		{
			// singlebundlename only replaces the last part of the path; the folder is still picked
			// by assetname. A null singlebundlename, as AssetBundleLoad passes, counts as empty
			// here.
			if (string.IsNullOrEmpty(singlebundlename))
			{
				switch (assetname)
				{
					case UIManager.AssetBundleNames.MypageComon:
						savePath = "Ui/TextureAtlas/MyPageSubTextureAtlas/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.Battle:
						savePath = "Ui/TextureAtlas/BattleTextureAtlas/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.BattleLang:
						savePath = "Uilang/TextureAtlas/BattleLangTextureAtlas/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.RoomMatch:
						savePath = "Ui/TextureAtlas/RoomMatchAtlas/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.AreaSelect:
						savePath = "Ui/TextureAtlas/AreaSelectTextureAtlas/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.DeckEdit:
						savePath = "Ui/TextureAtlas/DeckEditTextureAtlas/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.Arena:
						savePath = "Ui/TextureAtlas/ArenaTextureAtlas/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.Gacha:
						savePath = "Ui/TextureAtlas/GachaTextureAtlas/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.Profile:
						savePath = "Ui/TextureAtlas/Profile/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.Ranking:
						savePath = "Ui/TextureAtlas/Ranking/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.Friend:
						savePath = "Ui/TextureAtlas/Friend/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.CardFrame:
						savePath = "Ui/TextureAtlas/CardFrame/" + assetname.ToString();
						break;
					case UIManager.AssetBundleNames.CardFramePhantom:
						savePath = "Ui/TextureAtlas/CardFramePhantom/" + assetname.ToString();
						break;
				}
			}
			else
			{
				// This switch lists fewer names than the one above; a name with no case here, such
				// as DeckEdit, CardFrame or CardFramePhantom, returns an empty string.
				switch (assetname)
				{
					case UIManager.AssetBundleNames.MypageComon:
						savePath = "Ui/TextureAtlas/MyPageSubTextureAtlas/" + singlebundlename.ToString();
						break;
					case UIManager.AssetBundleNames.Battle:
						savePath = "Ui/TextureAtlas/BattleTextureAtlas/" + singlebundlename.ToString();
						break;
					case UIManager.AssetBundleNames.BattleLang:
						savePath = "Uilang/TextureAtlas/BattleLangTextureAtlas/" + singlebundlename.ToString();
						break;
					case UIManager.AssetBundleNames.RoomMatch:
						savePath = "Ui/TextureAtlas/RoomMatchAtlas/" + singlebundlename.ToString();
						break;
					case UIManager.AssetBundleNames.AreaSelect:
						savePath = "Ui/TextureAtlas/AreaSelectTextureAtlas/" + singlebundlename.ToString();
						break;
					case UIManager.AssetBundleNames.Arena:
						savePath = "Ui/TextureAtlas/ArenaTextureAtlas/" + singlebundlename.ToString();
						break;
					case UIManager.AssetBundleNames.Gacha:
						savePath = "Ui/TextureAtlas/GachaTextureAtlas/" + singlebundlename.ToString();
						break;
					case UIManager.AssetBundleNames.Profile:
						savePath = "Ui/TextureAtlas/Profile/" + singlebundlename.ToString();
						break;
					case UIManager.AssetBundleNames.Ranking:
						savePath = "Ui/TextureAtlas/Ranking/" + singlebundlename.ToString();
						break;
					case UIManager.AssetBundleNames.Friend:
						savePath = "Ui/TextureAtlas/Friend/" + singlebundlename.ToString();
						break;
				}
			}
		}
		else
		{
			string head = "ui_";
			string body = string.Empty;

			if (string.IsNullOrEmpty(singlebundlename))
			{
				// Only the BattleLang bundle takes the "uilang_" prefix. Example: BattleLang gives
				// "uilang_battlelang.unity3d", Battle gives "ui_battle.unity3d".
				if (assetname == UIManager.AssetBundleNames.BattleLang)
				{
					head = "uilang_";
				}
				body = assetname.ToString().ToLower();
			}
			else
			{
				// For an explicit bundle name the prefix is chosen by a case-insensitive substring
				// test, so any name containing "battlelang" is looked up under "uilang_".
				if(singlebundlename.ToString().ToLower().Contains("battlelang")){
					head = "uilang_";
				}
				body = singlebundlename.ToString().ToLower();
			}
			savePath = head + body + ".unity3d";
		}
		return savePath;
	}

	//初期化
	void Awake(){
		// Makes sure one FocusMgr exists, because ApplicationHasFocus reads its static state.
		if (FindObjectOfType<FocusMgr>() == null)
		{
			GameObject obj = new GameObject();
			obj.AddComponent<FocusMgr>();
			obj.name = "FocusMgr";
		}

		Global.GAME_FONT = null;
		Global.GAME_FONT_NAME = "A-OTF-KaiminTuStd-Bold";
		// Parent for every scene view, the NotTouch cover, first tips and the video HUD; it must
		// exist under "UIRoot/CameraUI" on this object.
		creatSceneUIPoint = transform.Find("UIRoot/CameraUI");

		// The view map and the public deck dialog list are created here; the private
		// deckDialogList is instead made lazily by the deck dialog creators.
		UIBaseList = new Dictionary<ViewScene, UIBase>();
		DeckDialogList = new List<DialogBase>();
		
		// Registered before any other setup so code called from the steps below can already reach
		// this instance through GetInstance.
		Wizard.ToolboxGame.UIManager = this;
		ToolboxGame.DestroyNetworkAgent();

		SetDeviceOrientation();

		// Without the scene's layers, plain ones are made so that dialogs always have a parent.
		dialogObjList = new List<DialogBase>();
		// Without the scene's layers, plain ones are made so that dialogs have a place.
		if (frontLayer == null)
		{
			frontLayer = CreateLayer("FrontLayer");
			frontLayer.AddComponent<Camera>();
		}
		if (SystemLayer == null)
		{
			SystemLayer = CreateLayer("SystemLayer");
		}
		frontCamera = frontLayer.GetComponent<Camera>();

		uiCardManager = GetComponent<UIBase_CardManager>();

		lodingInSceneObj = null;

		_windowResize = new WindowResize();
		_windowResize.SetSavedResolutionSettings();

		StartCoroutine(WaitUntilLoadComplete());

		// Unity asks WantsToQuit before closing; OnDestroy removes this handler again. The
		// BestHTTP hook only reports the current CanQuit value.
		Application.wantsToQuit += WantsToQuit;
		BestHTTP.HTTPUpdateDelegator.OnBeforeApplicationQuit += () => CanQuit;
	}

	/***************
	* 始まり
	***************/
	void Start () {
	}

	void OnDestroy()
	{
		Application.wantsToQuit -= WantsToQuit;
	}

	// 走っているカメラを取得する
	public Camera getCamera(){
		// Returns the camera taken from frontLayer in Awake.
		return frontCamera;
	}

	public static UIManager GetInstance()
	{
		// Static access point used throughout this class and by other code; it returns whatever
		// instance Awake last registered.
		return ToolboxGame.UIManager;
	}

	IEnumerator WaitUntilLoadComplete()
	{
		while (!Global.IS_LOAD_ALLDONE)
		{
			yield return null;
		}
	}

	public bool IsLocked()
	{
		// True while any scene change step is still pending.
		return m_LockCountOnChangeView > 0;
	}

	// アセットバンドルの読み込み
	public void AssetBundleLoad(System.Action callback = null)
	{
		// With the previous load marked done and a callback given, the callback runs at once and
		// nothing loads. Otherwise the path and atlas lists are emptied, the bundle names for the
		// current scene are gathered, the bundles are loaded as one async group, each atlas prefab
		// is read and collected, and the names are recorded in _loadedAtlasHash before the
		// callback runs. A call without a callback always reloads.
		if (isAsseBundleEnd && callback != null)
		{
			callback();
			return;
		}
		if (UIAssetPath == null)
		{
			UIAssetPath = new List<string>();
			Asset_Atlas = new List<UIAtlas>();
		}
		else
		{
			UIAssetPath.Clear();
			Asset_Atlas.Clear();
		}

		// The set comes from GetCurrentScene, so SetCurrentScene must run before this, as
		// ChangeViewScene_Main does.
		HashSet<AssetBundleNames> assetBundleNameSet = GetLoadTargetAssetBundleSet(GetCurrentScene());
		// Until tutorial_step equals 100 the AreaSelect and Battle atlases are loaded for every
		// scene on top of the scene's own set.
		if (Wizard.Data.Load != null
		&& Wizard.Data.Load.data != null
		&& Wizard.Data.Load.data.user_tutorial.tutorial_step != 100)
		{
			assetBundleNameSet.Add(UIManager.AssetBundleNames.AreaSelect);
			assetBundleNameSet.Add(UIManager.AssetBundleNames.Battle);
		}
		// Turns the names into bundle file names in UIAssetPath, the list handed to the async
		// loader.
		UpdateAssetPathFromAssetBundleNames(assetBundleNameSet);
		StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(UIAssetPath, delegate ()
		{
			foreach (var assetBundleName in assetBundleNameSet)
			{
				UnityEngine.GameObject prefab = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.GameObject>(
					GetSceneAssetPath(assetBundleName, null, true));
				AddAssetObjList(prefab);
			}
			// The done flag is raised before the names are recorded and before the callback, so
			// ChangeViewScene_Main, which polls this flag, can resume on the next frame.
			isAsseBundleEnd = true;

			foreach (var assetBundleName in assetBundleNameSet)
			{
				_loadedAtlasHash.Add(assetBundleName);
			}

			if (callback != null)
			{
				callback();
			}
		}, true));
	}

	/// <summary>
	/// Unloads every recorded atlas bundle that the given scene does not need and drops those names
	/// from _loadedAtlasHash. Example: loaded {MypageComon, Arena} and the scene is Colosseum,
	/// which needs {Arena}: only the MypageComon bundle is unloaded. ChangeViewScene_OnFinishWait
	/// passes the scene being entered, so its bundles stay.
	/// </summary>
	public void AssetBundleLeaveRemove(UIManager.ViewScene inLeaveScene)
	{
		// 退場シーンで使用するアトラスハッシュを削除
		HashSet<AssetBundleNames> removeTargetNameSet = GetLoadTargetAssetBundleSet(inLeaveScene);
		HashSet<AssetBundleNames> loadedNameSet = new HashSet<AssetBundleNames>(_loadedAtlasHash);
		// 差分をとる(引く)
		loadedNameSet.ExceptWith(removeTargetNameSet);
		// 解放用リスト作成
		List<string> removeTargetPathList = new List<string>(loadedNameSet.ToList().Count);
		foreach (var assetBundleName in loadedNameSet)
		{
			removeTargetPathList.Add(GetSceneAssetPath(assetBundleName, null, false));
		}
		// アンロード
		if (0 != removeTargetPathList.Count)
		{
			Cute.Toolbox.ResourcesManager.RemoveAssetGroup(removeTargetPathList);
		}
		// ロード済みリストから対象削除
		foreach (var loop_name in loadedNameSet)
		{
			// Removes one name per pass; the result equals removing every name of loadedNameSet
			// from the hash.
			_loadedAtlasHash.RemoveWhere(delegate (UIManager.AssetBundleNames x)
			{
				if (x == loop_name)
				{
					return true;
				}
				return false;
			});
		}
	}

	/// <summary>
	/// Reads the atlas prefab by its in-bundle path, so its bundle must already be loaded. Resident
	/// atlases are kept apart from Asset_Atlas and are not cleared by AssetBundleLoad.
	/// </summary>
	public void AddResidentAtlas(UIManager.AssetBundleNames atlasName)
	{
		string assetRelativePath = GetSceneAssetPath(atlasName, null, true);
		UnityEngine.GameObject prefab = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.GameObject>(assetRelativePath);
		UIAtlas atlas = prefab.GetComponent<UIAtlas>();
		_residentAtlasList.Add(atlas);
	}

	/// <summary>
	/// Finds the entry by atlas object name, so this works only when the atlas object is named
	/// exactly like the enum member; only the first match is removed, and a miss just logs an
	/// error.
	/// </summary>
	public void RemoveResidentAtlas(UIManager.AssetBundleNames atlasName)
	{
		string name = atlasName.ToString();
		int index = _residentAtlasList.FindIndex(delegate (UIAtlas atlas)
		{
			return atlas.name == name;
		});
		if (index < 0)
		{
			Debug.LogError("not found in resident atlas list : " + name);
			return;
		}
		_residentAtlasList.RemoveAt(index);
	}

	/// <summary>
	/// Atlases of the current scene's bundles, emptied and refilled by each AssetBundleLoad.
	/// </summary>
	private List<UIAtlas> Asset_Atlas = new List<UIAtlas>();

	// 常駐アトラスのリスト
	private List<UIAtlas> _residentAtlasList = new List<UIAtlas>();

	// 常駐アトラスとして使うシーン
	private UIManager.ViewScene GetFileResidentInMenu()
	{
		// The MyPage view is kept alive through scene changes: ChangeViewScene_OnFinishWait does
		// not destroy the current view when it is this scene.
		return UIManager.ViewScene.MyPage;
	}

	// シーンごとの読み込み対象アトラス配列を取得(汎用NGUIは共通ロード)
	protected HashSet<AssetBundleNames> _loadedAtlasHash = new HashSet<AssetBundleNames>(); 
	private HashSet<UIManager.AssetBundleNames> GetLoadTargetAssetBundleSet(UIManager.ViewScene scene)
	{
		// A new set on every call, so callers may add to it without changing later results. Scenes
		// with no case, or with an empty case such as DeckList or Mail, return an empty set and
		// load no scene atlas. Example: Battle and RankMatch both give {Battle, BattleLang,
		// Arena}.
		HashSet<UIManager.AssetBundleNames> ls = new HashSet<UIManager.AssetBundleNames>();
		switch (scene)
		{
			case UIManager.ViewScene.MyPage:
				ls.Add(UIManager.AssetBundleNames.MypageComon);
				break;
			case UIManager.ViewScene.Battle:
			case UIManager.ViewScene.RankMatch:
				ls.Add(UIManager.AssetBundleNames.Battle);
				ls.Add(UIManager.AssetBundleNames.BattleLang);
				ls.Add(UIManager.AssetBundleNames.Arena);
				break;
			case UIManager.ViewScene.Room:
				ls.Add(UIManager.AssetBundleNames.RoomMatch);
				break;
			case UIManager.ViewScene.StorySelectPage:
			case UIManager.ViewScene.AreaSelect:
				ls.Add(UIManager.AssetBundleNames.AreaSelect);
				break;
			case UIManager.ViewScene.DeckList:
				break;
			case UIManager.ViewScene.DeckCardEdit:
			case UIManager.ViewScene.CardAllList:
			case UIManager.ViewScene.CardDestruct:
			case UIManager.ViewScene.SealedDeckEdit:
				ls.Add(UIManager.AssetBundleNames.DeckEdit);
				break;
			case UIManager.ViewScene.TwoPick:
			case UIManager.ViewScene.Sealed:
				ls.Add(UIManager.AssetBundleNames.Arena);
				break;
			case UIManager.ViewScene.Colosseum:
				ls.Add(UIManager.AssetBundleNames.Arena);
				break;
			case UIManager.ViewScene.SealedCardPackOpen:
			case UIManager.ViewScene.Gacha:
			case UIManager.ViewScene.BuildDeckPurchasePage:
			case UIManager.ViewScene.CardSleevePurchasePage:
			case UIManager.ViewScene.ClassSkinPurchasePage:
				ls.Add(UIManager.AssetBundleNames.Gacha);
				break;
			case UIManager.ViewScene.Profile:
				ls.Add(UIManager.AssetBundleNames.Profile);
				break;
			case UIManager.ViewScene.Ranking:
				ls.Add(UIManager.AssetBundleNames.Ranking);
				break;
			case UIManager.ViewScene.Mission:
			case UIManager.ViewScene.Mail:
				break;

			case UIManager.ViewScene.BeginnerMission:
				break;

			case UIManager.ViewScene.Guild:
			case UIManager.ViewScene.Friend:
				ls.Add(UIManager.AssetBundleNames.Friend);
				break;
			case UIManager.ViewScene.LotteryPage:
				ls.Add(UIManager.AssetBundleNames.Arena);
				break;
		}
		return ls;
	}

	private void UpdateAssetPathFromAssetBundleNames(HashSet<AssetBundleNames> assetBundleNameSet)
	{
		// Fills UIAssetPath with bundle file names; the list must already exist, which
		// AssetBundleLoad guarantees before calling this.
		UIAssetPath.Clear();
		foreach (var assetBundleName in assetBundleNameSet)
		{
			string assetPath = GetSceneAssetPath(assetBundleName, string.Empty, false);
			UIAssetPath.Add(assetPath);
		}
	}

	private List<string>				UIAssetPath;
	private bool						isAsseBundleEnd;
	enum LayerType
	{
		Debug,          // デバッグ用レイヤーのID
		Fade,           // フェード用レイヤーのID
		System,         // システムダイアログ、デバッグダイアログ等の為に常に最前面に表示するレイヤーのID
		Talk,      		// ダイアログ用レイヤーのID
		Front,     		// Menuシーンより前にあるシーンのレイヤーのID
		BackGround, 	// Menuより後ろにあるシーンのレイヤーのID、Menu込み
        GachaUI,
		Max,       		// 層の最大数
	};

	//読み込み完了
	private void AddAssetObjList(UnityEngine.Object listData){
		// A null entry, or one that is not a GameObject, throws inside the try and is ignored;
		// only objects carrying a UIAtlas are kept.
		try{
			UnityEngine.GameObject objectMain = ((UnityEngine.GameObject)listData);
			UIAtlas atlas = objectMain.GetComponent<UIAtlas>();
			if (atlas != null)
			{
				Asset_Atlas.Add(atlas);
			}
		}catch{
		}
	}

	// UIで使う材質リストを返す
	public List<UIAtlas> GetAtlasList()
	{
		// Resident atlases come first and duplicates are dropped by Union; a new list is built on
		// every call, so callers may change it freely.
		return _residentAtlasList.Union(Asset_Atlas).ToList();
	}

	// アセットバンドルの読み込みの終了の確認
	public bool getAssetBundleEnd(){
		return isAsseBundleEnd;
	}

	/// <summary>
	/// Setting this to false makes the next AssetBundleLoad reload even when it is given a
	/// callback, and makes ChangeViewScene_Main wait for that load.
	/// </summary>
	public void setAssetBundleEnd(bool flag){
		isAsseBundleEnd = flag;
	}

	/*=====================================<Loading>の終了=====================================*/

	/*=====================================<UIBase>=====================================*/

	private UIBase ViewOpen(ViewScene openScene, System.Action<GameObject> beforeOpening = null)
	{
		// A cached view is reactivated, handed to beforeOpening and then told to Open. A view not
		// yet cached is built by CreateView, which activates it but does not call Open.
		if(UIBaseList.ContainsKey(openScene))
		{
			var openView = UIBaseList[ openScene ];
			openView.gameObject.SetActive( true );
			beforeOpening?.Invoke( openView.gameObject );
			openView.Open();
			return openView;
		}
		else
		{
			return CreateView(openScene, beforeOpening);
		}
	}

	private UIBase CreateView(ViewScene scene, System.Action<GameObject> beforeOpening = null)
	{
		string sceneName = scene.ToString();
		// The prefab is looked up in Resources at "UI/" plus the enum name, so the prefab name
		// must match the ViewScene member exactly.
		GameObject prefab = (GameObject)( UnityEngine.Resources.Load( "UI/" + sceneName ));

		if( prefab == null )
		{
			// Without its prefab the scene opens as a bare screen, so the change of scene goes on.
			Debug.LogError( "" + sceneName + " そのようなUIシーンプレハブは存在しません ");
		}

		// Without its prefab the scene opens as a bare object carrying only UIBase, so the change
		// of scene still goes on.
		GameObject newScene = prefab != null ? ( GameObject )Instantiate( prefab ) : new GameObject( sceneName, typeof( UIBase ) );
		// After the parent changes, local position and scale are reset so the view sits at the
		// origin of the scene UI point at unit scale.
		newScene.transform.parent = creatSceneUIPoint;
		newScene.transform.localPosition = Vector3.zero;
		newScene.transform.localScale = new Vector3( 1, 1, 1 );
		// Naming the object after the scene removes the "(Clone)" suffix that Instantiate adds.
		newScene.name = sceneName;
		beforeOpening?.Invoke( newScene );
		var newUI = newScene.GetComponent<UIBase>();
		newUI.gameObject.SetActive (true);
		// Dictionary.Add throws on a duplicate key; ViewOpen only calls CreateView for scenes
		// missing from the map, which keeps this safe from repeats.
		UIBaseList.Add( scene, newUI );
		return newUI;
	}

	/// <summary>
	/// The entry is removed from the map before deleteAction and Close run, so code reached from
	/// those calls already sees the scene as gone. Afterwards each bundle the scene uses is
	/// unloaded by file name. An unknown scene does nothing.
	/// </summary>
	public void DestroyView( ViewScene scene )
	{
		if( UIBaseList.ContainsKey( scene ) )
		{
			var destroyUI = UIBaseList[ scene ];
			UIBaseList.Remove( scene );

			destroyUI.deleteAction();
			destroyUI.Close();
			GameObject.Destroy( destroyUI.gameObject );
			HashSet<AssetBundleNames> targetAtlasNameSet = GetLoadTargetAssetBundleSet(scene);
			foreach (var assetBundleName in targetAtlasNameSet)
			{
				string assetPath = GetSceneAssetPath(assetBundleName, string.Empty, false);
				Cute.Toolbox.AssetManager.UnloadAsset(assetPath);
			}
		}
	}

	/// <summary>
	/// Walks a list of scenes by index and destroys each one in turn.
	/// </summary>
	private void DestroyView( List<ViewScene> sceneList )
	{
		for(	int i = 0;
			i < sceneList.Count;
			++i )
		{
			DestroyView( sceneList[i] );
		}
	}

	public void DestroyViewAll()
	{
		// The keys are copied first because DestroyView removes entries from UIBaseList while the
		// loop runs.
		DestroyView( new List<ViewScene>(UIBaseList.Keys) );
	}

	/// <summary>
	/// MyPage is judged by MyPageMenu visibility instead of its GameObject; every other cached
	/// scene counts as open while its object is active, and an uncached scene is never open.
	/// </summary>
	public bool isViewOpen( ViewScene scene )
	{
		if( UIBaseList.ContainsKey( scene ) )
		{
			if (scene == ViewScene.MyPage)
			{
				return IsShowMyPageSubOther();
			}
			// Ui活性非活性を元に、UIが開かれているかを判定する
			if (UIBaseList[scene].gameObject.activeSelf)
			{
				return true;
			}
			return false;
		}

		return false;
	}

	/// <summary>
	/// Close may remove the scene from the map, so the view is only deactivated when it is still
	/// registered afterwards.
	/// </summary>
	public void OffView( ViewScene scene )
	{
		if( UIBaseList.ContainsKey( scene ) )
		{
			var offUI = UIBaseList[ scene ];
			
			offUI.Close();

			if (UIBaseList.ContainsKey(scene))
			{
				offUI.gameObject.SetActive(false);
			}
		}
	}

	private void OffView( List<ViewScene> sceneList )
	{
		for(	int i = 0;
			i < sceneList.Count;
			++i )
		{
			OffView( sceneList[i] );
		}
	}

	public void OffViewAll()
	{
		// A key copy is used for the same reason as in DestroyViewAll: the views' Close calls may
		// change UIBaseList.
		OffView( new List<ViewScene>(UIBaseList.Keys) );
	}

	public void OffViewAllOutside( ViewScene scene )
	{
		// Turns off every cached view except the given scene.
		OffView( new List<ViewScene>(from x in UIBaseList.Keys where x != scene select x) );
	}

	public UIBase GetUIBase( ViewScene scene )
	{
		if ( UIBaseList.ContainsKey( scene ) )
		{
			return UIBaseList[scene];
		}
		else
		{
			return null;
		}
	}
		
	private Transform creatSceneUIPoint;
	/// <summary>
	/// One view per scene, filled by CreateView and emptied by DestroyView.
	/// </summary>
	private IDictionary<ViewScene, UIBase> UIBaseList;

	#region "シーン移動"

	/// <summary>
	/// Resets the lock count, the music and the finish callback before anything else, so a call
	/// with ViewScene.None still clears a pending change. A simple change only runs
	/// ChangeViewScene_Main: no fade, no music change, no lock counting, no turning off or
	/// destroying of views, no dialog clearing, and OnChange is not called.
	/// </summary>
	public void ChangeViewScene(UIManager.ViewScene nextScene, UIManager.ChangeViewSceneParam param = null)
	{
		m_LockCountOnChangeView = 0;
		m_BgmOnChangeView = Bgm.BGM_TYPE.NONE;
		m_OnFinishChangeView = null;
		if(nextScene == ViewScene.None)
		{
			return;
		}

		if (param == null)
		{
			param = new UIManager.ChangeViewSceneParam();
		}
		
		// The caller's finish callback waits in the multicast until the lock count reaches zero.
		m_OnFinishChangeView += param.OnFinishChangeView;

		if(param.IsSimpleChange)
		{
			StartCoroutine(this.ChangeViewScene_Main(nextScene, param));
		}
		else
		{
			// This first count is released by OnReadyViewScene, which the new view has to call;
			// until it does, the change never completes. Example for Battle to MyPage: 1 here, 2
			// for loading the home track and stopping the battle tracks, 1 more below, so 4
			// releases are needed.
			Increment_LockCountChangeView();
			
			if (param.IsFadeout)
			{
				CreatFadeClose();
			}
			
			ChangeViewScene_Bgm(nextScene, param);
			
			// This second count is released at the end of ChangeViewScene_OnFinishWait, after the
			// new view has been opened.
			Increment_LockCountChangeView();
			
			// The views are swapped only after WaitTime seconds, 0.5 by default, which gives the
			// fade started above time to play.
			StartCoroutine(
					Timer.DelayMethod(param.WaitTime, () =>
					{
						StartCoroutine(ChangeViewScene_OnFinishWait(nextScene, param));
					}));
		}
	}

	// OnReadyViewSceneによる画面切り替えの解除を行う
	public void OnReadyViewScene(bool isFadein = true, Action onFinishChangeView = null, Action onFinishFadeIn = null)
	{
		// The fade-in is added to the finish callbacks, so it starts only once every pending step
		// is done, not at once; it is queued before onFinishChangeView and so runs first.
		if(isFadein)
		{
			m_OnFinishChangeView += delegate() { 
				CreatFadeOpen(onFinishFadeIn); 
			};
		}

		m_OnFinishChangeView += onFinishChangeView;

		Decrement_LockCountChangeView();
	}

	// UIプレハブからIncrementとDecrementを行う場合に使用
	public void Force_Increment_LockCountChangeView()
	{
		// Each forced increment must be matched by one Force_Decrement_LockCountChangeView, or the
		// scene change never completes.
		Increment_LockCountChangeView();
	}

	// UIプレハブからIncrementとDecrementを行う場合に使用
	public void Force_Decrement_LockCountChangeView()
	{
		Decrement_LockCountChangeView();
	}

	#region "シーン移動内で使用するメソッド"

	private void Increment_LockCountChangeView()
	{
		++m_LockCountOnChangeView;
	}

	private void Decrement_LockCountChangeView()
	{
		// Completion runs whenever a decrement leaves the count at zero or below; later decrements
		// repeat it, which the cleared callback and the reset music make mostly idle.
		if(--m_LockCountOnChangeView > 0)
		{
			return;
		}

		if( m_OnFinishChangeView != null )
		{
			// The callback is cleared after it runs so the same finish work is not repeated by a
			// later decrement.
			m_OnFinishChangeView();
			m_OnFinishChangeView = null;
		}
		
		// An overlay opened with pIsNoAutoOff stays up here; closeInSceneLoading otherwise closes
		// it with force, ignoring loadingInSceneForce.
		if (!loadingInSceneNoAutoOff)
		{
			closeInSceneLoading();
		}
		// The battle overlay stays while the battle manager is in recovery.
		var battleMgrIns = BattleMgrBase.GetIns();
		if (null != battleMgrIns && !battleMgrIns.IsRecovery)
		{
			CloseInSceneLoadingBattle();
		}

		// Plays the track chosen by ChangeViewScene_Bgm, or NONE when the music did not change.
		GameMgr.GetIns().GetSoundMgr().PlayBGM(m_BgmOnChangeView);
	}

	/// <summary>
	/// The current scene is switched first, so AssetBundleLoad and every later GetCurrentScene call
	/// in this method see the scene being entered.
	/// </summary>
	private System.Collections.IEnumerator ChangeViewScene_Main(UIManager.ViewScene nextScene, UIManager.ChangeViewSceneParam param)
	{
		// シーンの更新
		SetCurrentScene( nextScene );

		// アセットバンドルの読み込み
		setAssetBundleEnd(false);
		// The done flag was cleared just above, so this call always reloads, and the loop below
		// resumes only after the load completion callback has set it again.
		AssetBundleLoad();

		while (getAssetBundleEnd() == false)
		{
			yield return null;
		}
		
		// A pending asset error recorded by CreateAssetFileErrorDialog, while the previous scene
		// did not allow it, is shown now that the new scene does.
		if(IsAssetFileErrorDialogDispScene())
		{
			if(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ASSET_FILE_ERROR_LATE))
			{
				CreateAssetFileErrorDialog();
			}
		}

		// 全シーンで使い回す
		if (IsCurrentScene(ViewScene.MyPage))
		{
			// MyPage opens the shared background and its own view before the MyPage coroutine
			// runs.
			ViewOpen(ViewScene.CommonBackGround);
			ViewOpen(ViewScene.MyPage);
			yield return StartCoroutine(MyPageMenu.OnMyPageOpen(this, param));
		}
		else
		{
			if( param.IsUpdateFooterMenuTexture )
			{
				UpdateFooterMenuTexture(nextScene);
			}
			if (IsCurrentScene(ViewScene.Battle))
			{
				OnChangeSceneBattle();
			}
		}

		// For MyPage this is its second ViewOpen, which takes the cached branch and runs
		// beforeOpening and Open on it again.
		var ui = ViewOpen(nextScene, param.BeforeOpening);
		if(ui.IsUseCommonBackground())
		{
			ViewOpen(ViewScene.CommonBackGround);
		}

		yield return null;
	}

	/// <summary>
	/// 画面遷移時、バトル関連で呼ばれる処理
	/// </summary>
	private void OnChangeSceneBattle()
	{
		// Records the deck used for the battle now starting in PlayerPrefs, so later screens and
		// recovery can find it. Draft, sealed, colosseum wind fall and watched battles save
		// nothing.
		DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
		if (dataMgr.IsTwoPickBattleType() 
			|| dataMgr.m_BattleType == DataMgr.BattleType.SEALED 
			|| dataMgr.m_BattleType == DataMgr.BattleType.COLOSSEUM_WIND_FALL
			|| GameMgr.GetIns().IsWatchBattle)
		{
			return;
		}

		// Single battles record their deck format before the room battle check below can return.
		if( DataMgr.IsSingleBattleType( dataMgr.m_BattleType ) )
		{
			PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.LAST_BATTLE_DECK_FORMAT_FOR_SINGLE_RECOVER,
										 ( int )dataMgr.GetSelectDeckFormat() );
		}

		// A room battle with no format set saves nothing further.
		if (dataMgr.m_BattleType == DataMgr.BattleType.ROOMBATTLE && Data.CurrentFormat == Format.Max)
			return;

		// 事前リリースのときはデッキの保存
		if (dataMgr.GetSelectDeckFormat() == Format.PreRotation)
		{
			SaveLastBattleInfoForPreRelease();
		}
		// カンベンモードならデッキIDのみ保存
		else if (Convention.Offline.IsConventionMode)
		{
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.CONVENTION_LAST_SELECT_DECK_ID, dataMgr.GetSelectDeckId());
		}
		// クラスチュートリアルのときはデッキIDをリセット
		else if (dataMgr.m_BattleType == DataMgr.BattleType.STORY
			&& AreaSelectUI.IsClassTutorial)
		{
			GameMgr.GetIns().GetDataMgr().SetSelectDeckId(0);
		}
		else
		{
			// Colosseum battles keep the whole card list as JSON and the sleeve id, because the
			// deck is not one of the player's saved decks; the default-deck flag is forced to
			// false.
			if(    dataMgr.m_BattleType == DataMgr.BattleType.COLOSSEUM_NORMAL
				|| dataMgr.m_BattleType == DataMgr.BattleType.COLOSSEUM_HOF
				)
			{
				// カードリストを保存しておく
				string currentDeckData = LitJson.JsonMapper.ToJson(dataMgr.GetCurrentDeckData());
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_CARD_LIST, currentDeckData);
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_SLEEVE_ID, dataMgr.GetPlayerSleeveId().ToString());
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK, false);
			}
			else
			{
				// Other battles save the deck id, leader and format, and clear the colosseum card
				// list and sleeve entries so stale colosseum data is not read back later.
				deckSelectEnd.SaveLastSelectDeck(dataMgr.GetSelectDeckId(), dataMgr.GetSelectDefDeck(), Data.CurrentFormat
				, dataMgr.m_BattleType == DataMgr.BattleType.STORY || dataMgr.m_BattleType == DataMgr.BattleType.PRACTICE);
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK, dataMgr.GetSelectDefDeck());
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID, dataMgr.GetSelectDeckId());
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_LEADER_ID, dataMgr.GetPlayerCharaId());
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_FORMAT_FOR_MYPAGE, (int) dataMgr.GetSelectDeckFormat());
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_CARD_LIST, string.Empty);
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_SLEEVE_ID, string.Empty);
				// Story battles also record whether a prebuilt deck was used and its id.
				if (dataMgr.m_BattleType == DataMgr.BattleType.STORY)
				{
					// バトル終了チェック用の処理
					Data.StoryInfo.IsStoryBattleDone = true;

					// 最後のバトルでのデッキ情報を保存
					PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_SELECT_IS_BUILD_DECK
						, Data.StoryInfo.IsPreBuildDeck ? 1 : 0);
					PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_SELECT_STORY_PRE_BUILD_DECK
						, dataMgr.GetSelectDeckId());
				}
			}
		}
	}

	/// <summary>
	/// 事前リリース時のDeckSelectの処理
	/// </summary>
	private void SaveLastBattleInfoForPreRelease ()
	{
		// Saves only the deck selection and leader id; the deck id, format and card list entries
		// written by OnChangeSceneBattle are left unchanged.
		DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
		deckSelectEnd.SaveLastSelectDeck(dataMgr.GetSelectDeckId(), dataMgr.GetSelectDefDeck(), Data.CurrentFormat
			, dataMgr.m_BattleType == DataMgr.BattleType.STORY || dataMgr.m_BattleType == DataMgr.BattleType.PRACTICE);
		PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_LEADER_ID, dataMgr.GetPlayerCharaId());
	}

	private System.Collections.IEnumerator ChangeViewScene_OnFinishWait(UIManager.ViewScene nextScene, UIManager.ChangeViewSceneParam param)
	{
		// IsInactive_AllView is true by default, so the finer choices below apply only when a
		// caller turns it off. GetCurrentScene still returns the scene being left at this point,
		// because ChangeViewScene_Main has not run yet.
		if (param.IsInactive_AllView)
		{
			OffViewAll();
		}
		else
		{
			if (param.IsInactive_CurrentView)
			{
				OffView(GetCurrentScene());
			}
			
			if (param.InactiveViewList != null)
			{
				OffView(param.InactiveViewList);
			}
		}
		
		if (param.IsDestroy_CurrentView)
		{
			// The MyPage view is never destroyed here; any other current view is destroyed along
			// with its atlas bundles.
			if( GetCurrentScene() != GetFileResidentInMenu() )
			{
				DestroyView(GetCurrentScene());
			}
			// Bundles not needed by the scene being entered are unloaded; this only happens when
			// the current view is destroyed.
			AssetBundleLeaveRemove( nextScene );
		}
		
		if (param.IsDestroy_AllDialog)
		{
			dialogAllClear();
		}

		// The card introduction overlay takes precedence over the plain loading icon.
		if( param.IsShow_CardIntroduction )
		{
			createInSceneLoadingBattle();
		}
		else if( param.IsShow_LoadingIcon )
		{
			createInSceneLoading();
		}
		
		// 移動先の画面を生成

		yield return StartCoroutine(this.ChangeViewScene_Main(nextScene, param));
		
		// シーンインした時に実行する処理を呼ぶ
		if (param.OnChange != null)
		{
			param.OnChange();
		}

		// Releases the second count taken in ChangeViewScene.
		Decrement_LockCountChangeView();
	}

	private void ChangeViewScene_Bgm(UIManager.ViewScene nextScene, UIManager.ChangeViewSceneParam param)
	{
		// The arrays are compared by reference: GetBgmList returns shared field arrays, so the
		// same field means the same music. Example: Profile to Mail both give m_HomeBgmList, so
		// nothing is loaded, stopped or counted, and the music stays.
		Bgm.BGM_TYPE[] nowBgmList = GetBgmList(GetCurrentScene());
		Bgm.BGM_TYPE[] nextSceneBgmList = GetBgmList(nextScene);

		// Entering or leaving Battle always goes through the reload, even when the lists are the
		// same.
		if (nowBgmList == nextSceneBgmList
			&& GetCurrentScene() != UIManager.ViewScene.Battle 
			&& nextScene != UIManager.ViewScene.Battle)
		{
			return;
		}

		SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();

		// A null list, as for Scenario or SealedCardPackOpen, loads nothing and leaves
		// m_BgmOnChangeView at NONE.
		if(nextSceneBgmList != null)
		{
			// The first track of the list is the one played once the change completes.
			m_BgmOnChangeView = nextSceneBgmList[0];

			for(int i = 0; i < nextSceneBgmList.Length; ++i)
			{
				// One count per track, each released by that track's load callback, so completion
				// waits for every load.
				Increment_LockCountChangeView();
				soundMgr.LoadBGM(nextSceneBgmList[i], delegate()
				{ 
					Decrement_LockCountChangeView(); 
				});
			}
		}

		if(nowBgmList != null)
		{
			// One count for stopping the current music; it is released only after every old track
			// has been unloaded. The 2f argument is passed on to StopBGM.
			Increment_LockCountChangeView();
			soundMgr.StopBGM(delegate(){ 
				for(int i = 0; i < nowBgmList.Length; ++i)
				{
					soundMgr.UnloadBGM(nowBgmList[i]);
				}
				Decrement_LockCountChangeView();
			}, 2f);
		}
	}	

	#endregion

#region "Bgm"

	public void UpdateFooterMenuTexture(ViewScene scene)
	{
		// Maps the scene to a footer index, 0 when no case sets one. Example: Profile gives 6,
		// Sealed gives 3, StorySelectPage falls through to the inner switch and gives 1, and
		// TwoPick gives 0. Reading _Footer creates the footer when it does not exist yet.
		int num = 0;

		switch(scene)
		{
		case ViewScene.DeckList:
		case ViewScene.DeckCardEdit:
		case ViewScene.CardAllList:
		case ViewScene.CardDestruct:
			num = 4;
			break;
		case ViewScene.TwoPick:
			break;
		case ViewScene.Sealed:
		case ViewScene.SealedCardPackOpen:
		case ViewScene.SealedDeckEdit:
		    num = 3;
		    break;
		case ViewScene.Convention:
		    break;
		case ViewScene.Colosseum:
			break;
		case ViewScene.Gacha:
		case ViewScene.BuildDeckPurchasePage:
		case ViewScene.CardSleevePurchasePage:
		case ViewScene.ClassSkinPurchasePage:
			num = 5;
			break;
		case ViewScene.Profile:
			num = 6;
			break;
		default:
			switch (scene)
			{
				case ViewScene.ClassSelectionPage:
				case ViewScene.StorySelectPage:
					num = 1;
					break;
				default:
					break;
			}
			break;
		}

		_Footer.UpdateCurrentIndex(num);
	}

	/// <summary>
	/// Shared arrays whose identity matters: ChangeViewScene_Bgm compares lists by reference.
	/// </summary>
	private Bgm.BGM_TYPE[] m_BattleBgmList = { Bgm.BGM_TYPE.BATTLE, Bgm.BGM_TYPE.SYS_WIN_LOOP };
	private Bgm.BGM_TYPE[] m_ArenaBgmList = { Bgm.BGM_TYPE.BATTLE_STANDBY };
	private Bgm.BGM_TYPE[] m_ColosseumFinalBgmList = { Bgm.BGM_TYPE.COLOSSEUM_FINAL };
	private Bgm.BGM_TYPE[] _grandPrixSpecialBgmList = { Bgm.BGM_TYPE.GRANDPRIX_SPECIAL };
	private Bgm.BGM_TYPE[] _grandPrixSpecialFinalBgmList = { Bgm.BGM_TYPE.GRANDPRIX_SPECIAL_FINAL };

	// 武器庫の秘密BGM
	private readonly Bgm.BGM_TYPE[] _sealedBgmList = { Bgm.BGM_TYPE.SEALED };

	private Bgm.BGM_TYPE[] m_TitleBgmList = { Bgm.BGM_TYPE.TITLE };
	private Bgm.BGM_TYPE[] m_HomeBgmList = { Bgm.BGM_TYPE.HOME };

	/// <summary>
	/// 指定したシーンにあったBGMを返します。
	/// </summary>
	private Bgm.BGM_TYPE[] GetBgmList(UIManager.ViewScene scene)
	{
		if(scene == UIManager.ViewScene.Battle)
		{
			// Slot 0 is written back to BATTLE on every lookup, so any other value stored there
			// elsewhere does not survive a lookup for Battle.
			m_BattleBgmList[0] = Bgm.BGM_TYPE.BATTLE;
			return m_BattleBgmList;
		}
		else if(scene == UIManager.ViewScene.TwoPick)
		{
			return m_ArenaBgmList;
		}
		else if(scene == UIManager.ViewScene.Sealed
			 || scene == UIManager.ViewScene.SealedDeckEdit)
		{
			return _sealedBgmList;
		}
		else if(scene == UIManager.ViewScene.SealedCardPackOpen)
		{
			return null;
		}
		else if(scene == UIManager.ViewScene.Colosseum)
		{
			// Colosseum music depends on the current round's stage and on special mode, so
			// Data.ArenaData.ColosseumData must be set before this scene is entered or left.
			// Example: final stage in special mode gives _grandPrixSpecialFinalBgmList.
			ArenaColosseum colosseum = Data.ArenaData.ColosseumData;
			if(colosseum.GetStageNoFromRoundId(colosseum.Round) == ArenaColosseum.eStageNo.FinalStage)
			{
				return colosseum.IsSpecialMode
					 ? _grandPrixSpecialFinalBgmList
					 : m_ColosseumFinalBgmList;
			}
			return colosseum.IsSpecialMode
				 ? _grandPrixSpecialBgmList
				 : m_ArenaBgmList;
		}

		switch(scene)
		{
			case UIManager.ViewScene.Title:
			case UIManager.ViewScene.Prologue:
			case UIManager.ViewScene.Ending:
			case UIManager.ViewScene.LoginBonus:
				return m_TitleBgmList;
		}

		// Scenario returns null, so it neither loads new music nor stops the music playing before
		// it.
		if(scene == ViewScene.Scenario)
		{
			return null;
		}

		// Any scene not listed above uses the home music.
		return m_HomeBgmList;
	}

	#endregion

	/// <summary>
	/// 現在のシーン
	/// </summary>
	private UIManager.ViewScene nowScene;

	/// <summary>
	/// 現在のシーンを返します。
	/// </summary>
	/// <returns></returns>
	public UIManager.ViewScene GetCurrentScene()
	{
		// Backing field nowScene is changed only by SetCurrentScene inside ChangeViewScene_Main.
		return nowScene;
	}

	/// <summary>
	/// 現在のシーンを設定します。
	/// </summary>
	/// <param name="scene">The scene.</param>
	private void SetCurrentScene(UIManager.ViewScene scene)
	{
		nowScene = scene;
	}

	public bool IsCurrentScene(ViewScene scene)
	{
		// Compares against the scene set by the latest ChangeViewScene_Main.
		return GetCurrentScene() == scene;
	}

	public UIBase GetUiBaseOfCurrentScene()
	{
		// Returns null when the current scene has no cached view.
		return GetUIBase( GetCurrentScene() );
	}

	#endregion

	public bool IsTouchable
	{
		// Touch is allowed while the NotTouch cover is inactive.
		get { return !NotTouch.activeSelf; }
	}

	public void OpenNotTouch()
	{
		// Both methods make sure the cover exists before switching it on or off.
		creatNotTouch();
		NotTouch.SetActive( true );
	}

	public void offNotTouch()
	{
		creatNotTouch();
		NotTouch.SetActive( false );
	}

	private void creatNotTouch()
	{
		if( NotTouch == null )
		{
			// Created once under the scene UI point, at the origin and unit scale, and reused
			// afterwards.
			NotTouch = ( GameObject )Instantiate( NotTouchOriginal );
			NotTouch.transform.parent = creatSceneUIPoint.transform;
			NotTouch.transform.localPosition = new Vector3(0,0,0);
			NotTouch.transform.localScale = new Vector3(1,1,1);
		}
	}

	/// <summary>
	/// 最前面のダイアログを返します(破棄済みのものはリストから除く)
	/// </summary>
	public DialogBase NowOpenDialog
	{
		get
		{
			// Destroyed dialogs compare equal to null in Unity and are removed in place while
			// walking. Example: [A, destroyed, B] drops the middle entry, count becomes 2, and B
			// is returned as the topmost dialog.
			int count = dialogObjList.Count;
			for (int i = 0; i < count; i++)
			{
				if (dialogObjList[i] == null)
				{
					dialogObjList.RemoveAt(i);
					i--;
					count--;
				}
			}
			return count <= 0 ? null : dialogObjList[count - 1];
		}
	}

	public bool IsNowOpenActiveDialog()
	{
		// A card detail dialog is judged by its detail UI instead of its own object, which
		// CreateDialogBaseOpenCardDetail deactivates.
		for (int count = dialogObjList.Count, i = 0; i < count; i++)
		{
			if (dialogObjList[i] != null)
			{
				if (dialogObjList[i].cardDetailDialog == null)
				{
					if (dialogObjList[i].gameObject.activeInHierarchy)
					{
						return true;
					}
				}
				else if (dialogObjList[i].cardDetailDialog.gameObject.activeInHierarchy)
				{
					return true;
				}
			}
		}
		return false;
	}

	public DialogBase CreateDialogBaseOpenCardDetail(CardDetailUI detailUI)
	{
		// The dialog is hidden with its back view disabled and is not parented to a layer; it is
		// still tracked so IsNowOpenActiveDialog sees its card detail UI.
		DialogBase dialog = InstantiateDialogOriginalClose();
		dialog.cardDetailDialog = detailUI;
		dialog.InactiveBackView();
		dialog.gameObject.SetActive(false);
		dialogObjList.Add(dialog);
		return dialog;
	}
	
	private GameObject CreateLayer(string layerName)
	{
		var layer = new GameObject(layerName);
		// SetParent with false keeps the new object's local transform at identity under this
		// object.
		layer.transform.SetParent(transform, false);
		return layer;
	}

	/// <summary>
	/// A dialog from the scene's original; without it the dialog builds its own parts.
	/// </summary>
	private DialogBase InstantiateDialogOriginalClose()
	{
		// A dialog from the scene's original; without it the dialog builds its own parts.
		return dialogOriginalClose != null ? Instantiate( dialogOriginalClose ) : new GameObject("Dialog").AddComponent<DialogBase>();
	}

	public DialogBase CreateDialogClose( bool isSystem = false )
	{
		// Returns null while memory is short, so callers that use the result straight away depend
		// on isNoAvailMemory being false.
		if(isNoAvailMemory)
		{
			return null;
		}
		
		DialogBase dialog = InstantiateDialogOriginalClose();
		// System dialogs go under SystemLayer; the rest go under frontLayer.
		if( isSystem )
		{
			dialog.transform.parent = SystemLayer.transform;
		}
		else
		{
			dialog.transform.parent = frontLayer.transform;
		}
		dialog.transform.localPosition = new Vector3(0,0,0);
		// Registered before its layout is set, so NowOpenDialog already reports it as the topmost
		// dialog.
		dialogObjList.Add(dialog);
		dialog.transform.localScale = new Vector3(1,1,1);
		// Every dialog starts with no buttons; callers pick a layout afterwards.
		dialog.SetButtonLayout( DialogBase.ButtonLayout.NONE );
		return dialog;
	}

	/// <summary>
	/// OK-only dialog with a fixed title key and the given message.
	/// </summary>
	public DialogBase CreateConfirmationDialog(string message)
	{
		Wizard.SystemText systemText = Data.SystemText;
		DialogBase dialog = CreateDialogClose();
		dialog.SetTitleLabel(systemText.Get("Common_0021"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetText(message, false);

		return dialog;
	}

	public void dialogAllClear()
	{
		// Destroys every tracked dialog and starts a new list; deckDialogList and DeckDialogList
		// are left as they are.
		foreach (DialogBase dialog in dialogObjList)
		{
			if (dialog == null) {
				continue;
			}
			Destroy (dialog.gameObject);
		}

		dialogObjList = new List<DialogBase> ();
	}

	/// <summary>
	/// Shows or hides every tracked dialog that still exists.
	/// </summary>
	public void ActiveChangeDialogAll(bool active)
	{
		foreach (DialogBase dialog in dialogObjList)
		{
			if (dialog == null) {
				continue;
			}

			dialog.gameObject.SetActive(active);
		}
	}

	public bool CloseLatestDialog()
	{
		// Closes the newest tracked dialog without a selection and returns true whenever the list
		// is not empty, also when that newest entry is already destroyed.
		if( dialogObjList.Count > 0 )
		{
			DialogBase dialog = dialogObjList[dialogObjList.Count -1];
			if( dialog )
			{
				dialog.CloseWithoutSelect();
				dialogObjList.Remove( dialog );
			}
			return true;
		}
		return false;
	}

	public bool isOpenDialog()
	{
		// True when any tracked dialog that still exists reports IsOpen.
		foreach (DialogBase dialog in dialogObjList)
		{
			if (dialog != null
			&&	dialog.IsOpen()) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// ローディングが開いているかを返します
	/// </summary>
	/// <returns></returns>
	public bool isOpenLoading()
	{
		// The download, plain, center, matching and battle overlays count; the network error
		// overlay is not checked.
		if (LoadingObjInDownLoad != null
		&&	LoadingObjInDownLoad.gameObject.activeSelf)
		{
			return true;
		}
		
		if (lodingInSceneObj != null
		&&	lodingInSceneObj.gameObject.activeSelf)
		{
			return true;
		}
		
		if(lodingInSceneCenterObj != null
		&&	lodingInSceneCenterObj.gameObject.activeSelf)
		{
			return true;
		}
		
		if(lodingInSceneMatchingObj != null
		&&	lodingInSceneMatchingObj.gameObject.activeSelf)
		{
			return true;
		}
		
		if(lodingInSceneBattleObj != null
		&&	lodingInSceneBattleObj.gameObject.activeSelf)
		{
			return true;
		}

		return false;
	}

	public void createLoding()
	{
		if(isNoAvailMemory)
		{
			return;
		}
		
		// Restarts the value that UpdateLoadingNum tweens from.
		LoadingCnt = 0;
		if( LoadingInDownLoad == null )
		{
			LoadingInDownLoad = Resources.Load( "UI/layoutParts/LoadingInDownload", typeof(LoadingBase) ) as LoadingBase;
		}

		if( LoadingObjInDownLoad == null )
		{
			// Built once under LoadingLayer together with the fade object; later calls leave the
			// existing screen as it is.
			LoadingObjInDownLoad = Instantiate( LoadingInDownLoad );
			LoadingObjInDownLoad.transform.parent = LoadingLayer.transform;
			LoadingObjInDownLoad.transform.localPosition = Vector3.zero;
			LoadingObjInDownLoad.transform.localScale = Vector3.one;
			CreatFadeObj();
		}
	}

	public void createInSceneLoading(bool notBlack = false, bool notCollider = false, bool force = true, int playIndex = -1, bool pIsNoAutoOff = false)
	{
		if(isNoAvailMemory)
		{
			return;
		}
		
		// Sticky: once a caller asks for no auto close, it stays on until closeInSceneLoading
		// clears it.
		loadingInSceneNoAutoOff |= pIsNoAutoOff;
		//再生中はfalseのみ受け付ける
		loadingInSceneForce = loadingInSceneForce ? true : force;

		if( lodingInSceneObj == null )
		{
			// The first call creates and fades in the overlay.
			lodingInSceneObj = Instantiate( lodingInScene );
			lodingInSceneObj.transform.parent = LoadingLayer.transform;
			lodingInSceneObj.transform.localScale = Vector3.one;
			lodingInSceneObj.FadeIn( notBlack, notCollider, LOADINGINSCENE_ALPHA, LOADINGINSCENE_PANELFADEINDUR );
		}
		else if( !lodingInSceneObj.isActiveAndEnabled || lodingInSceneObj.IsFadeout )
		{
			// An existing overlay is faded in again only when it is inactive or fading out; while
			// it is already showing, a call just updates the two flags.
			lodingInSceneObj.gameObject.SetActive( true );
			lodingInSceneObj.FadeIn( notBlack, notCollider, LOADINGINSCENE_ALPHA, LOADINGINSCENE_PANELFADEINDUR );
		}
	}

	public void closeInSceneLoading(bool force = true)
	{
		if(isNoAvailMemory)
		{
			return;
		}
		
		// With force false, a close is ignored while loadingInSceneForce is set. Example: after
		// createInSceneLoading() a call to closeInSceneLoading(false) leaves it up, while
		// closeInSceneLoading() fades it out and clears both flags.
		if( lodingInSceneObj != null )
		{
			if(force || !loadingInSceneForce)
			{
				lodingInSceneObj.FadeOut(false);
				loadingInSceneForce = false;
				loadingInSceneNoAutoOff = false;
			}
		}
	}

	// 今のローディング全画面をVfxが返す
	public VfxBase CreateNowLoadingVfx(VfxBase loadResourcesVfx)
	{
		// Wraps a loading vfx so the overlay opens without black or collider before it and closes
		// after it, in sequence.
		var replayCreateLoadingVfx =InstantVfx.Create(()=>
		{
			GetInstance().createInSceneLoading(true, true);
		});
		var closeLoadingChoiceVfx = InstantVfx.Create(()=>
		{
			GetInstance().closeInSceneLoading();
		});
		var vfx = SequentialVfxPlayer.Create(new[]
		{
			replayCreateLoadingVfx,
			loadResourcesVfx,
			closeLoadingChoiceVfx,// ロードが終わったら、ローディングを閉じる
		});
		return vfx;
	}

	public void createInSceneCenterLoading(bool notBlack = false, bool notCollider = false, bool force = true, string overrideText = null)
	{
		// The notBlack argument is overridden to false on every call.
		notBlack = false; // うつるとかっこ悪いので
		if(isNoAvailMemory)
		{
			return;
		}

		// Unlike the plain overlay, this one is activated and faded in on every call, even while
		// already showing.
		if( lodingInSceneCenterObj == null )
		{
			lodingInSceneCenterObj = Instantiate( lodingInSceneCenter );
			lodingInSceneCenterObj.transform.parent = LoadingLayer.transform;
			lodingInSceneCenterObj.transform.localScale = Vector3.one;
		}
		
		//再生中はfalseのみ受け付ける
		loadingInSceneCenterForce = loadingInSceneCenterForce ? true : force;
		
		lodingInSceneCenterObj.gameObject.SetActive(true);
		lodingInSceneCenterObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, 0.5f, overrideText);
	}

	public void closeInSceneCenterLoading(bool force = true, bool disableCollider = false)
	{
		if(isNoAvailMemory)
		{
			return;
		}
		
		// Same rule as closeInSceneLoading: a non-forced close is ignored while the sticky force
		// flag is set.
		if( lodingInSceneCenterObj != null )
		{
			if(force || !loadingInSceneCenterForce)
			{
				lodingInSceneCenterObj.FadeOut(disableCollider);
				loadingInSceneCenterForce = false;
			}
		}
	}

	public bool IsEnableLodingInSceneCenterObj()
	{
		// Counts as shown only while active in the hierarchy, not just while active itself.
		return lodingInSceneCenterObj != null && lodingInSceneCenterObj.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// マッチング用のシーン移動時に使うローディング表示を創る
	/// </summary>
	/// <param name="notBlack">以前と同じくfalse。trueにすると透明化する</param>
	/// <param name="notCollider">以前と同じくfalse。trueにすると入力できないようにする</param>
	public LoadingInScene createInSceneLoadingMatching(bool notBlack = false, bool notCollider = false)
	{
		// Returns null while memory is short; otherwise creates or fades in the single matching
		// overlay the same way as the plain overlay, with a 0.5 second fade, and returns it.
		if(isNoAvailMemory)
		{
			return null;
		}
		
		if( lodingInSceneMatchingObj == null )
		{
			lodingInSceneMatchingObj = Instantiate( lodingInSceneMatching );
			lodingInSceneMatchingObj.transform.parent = LoadingLayer.transform;
			lodingInSceneMatchingObj.transform.localScale = Vector3.one;
			lodingInSceneMatchingObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, 0.5f);
		}
		else if( !lodingInSceneMatchingObj.isActiveAndEnabled || lodingInSceneMatchingObj.IsFadeout )
		{
			lodingInSceneMatchingObj.gameObject.SetActive( true );
			lodingInSceneMatchingObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, 0.5f);
		}

		return lodingInSceneMatchingObj;
	}

	/// <summary>
	/// マッチング用の表示を消す
	/// </summary>
	public LoadingInScene CloseInSceneLoadingMatching()
	{
		// Fades the overlay out if it exists and returns it, or null when none was made.
		if(isNoAvailMemory)
		{
			return null;
		}
		
		if( lodingInSceneMatchingObj != null )
		{
			lodingInSceneMatchingObj.FadeOut();
		}
		return lodingInSceneMatchingObj;
	}

	/// <summary>
	/// バトル戦用の表示を出す
	/// </summary>
	/// <returns>The in scene loading battle.</returns>
	/// <param name="notBlack">If set to <c>true</c> not black.</param>
	/// <param name="notCollider">If set to <c>true</c> not collider.</param>
	public LoadingInScene createInSceneLoadingBattle(bool notBlack = false, bool notCollider = false)
	{
		// Also returns null while a recovery retire is in progress, so no battle overlay is shown
		// then.
		if (isNoAvailMemory || isRecoveryRetire)
		{
			return null;
		}
		
		bool isFadeinFlag = false;
		if( lodingInSceneBattleObj == null )
		{
			lodingInSceneBattleObj = Instantiate( lodingInSceneBattle );
			lodingInSceneBattleObj.transform.parent = LoadingLayer.transform;
			lodingInSceneBattleObj.transform.localScale = Vector3.one;
			lodingInSceneBattleObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, 0.5f);
			isFadeinFlag = true;
		}
		else if( !lodingInSceneBattleObj.isActiveAndEnabled || lodingInSceneBattleObj.IsFadeout )
		{
			lodingInSceneBattleObj.gameObject.SetActive( true );
			lodingInSceneBattleObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, 0.5f);
			isFadeinFlag = true;
		}

		// The load counter and progress bar are reset only when this call actually started a
		// fade-in, so repeated calls while showing do not restart the progress.
		if ( isFadeinFlag )
		{
			//AssetBundleを使用して取得したResourcesのLoad回数をカウントしているため、ロード開始時にゼロクリア
			Cute.Toolbox.ResourcesManager.ClearLoadCount();
			//プログレスバーを設定
			lodingInSceneBattleObj.SetShowProgress(true, true);
			if( lodingInSceneBattleObj.ProgressObj )
			{
				//プログレスバーを有効にし、コメントを設定
				lodingInSceneBattleObj.ProgressObj.setLoadingComment( Data.SystemText.Get( "System_0001" ) );
				//プログレスバーにロードするアセット数を登録
				lodingInSceneBattleObj.ProgressObj.setMaxAssetsNum( true, 145 );
			}
		}

		return lodingInSceneBattleObj;
	}
	
	/// <summary>
	/// バトル戦用の表示を消す
	/// </summary>
	public LoadingInScene CloseInSceneLoadingBattle()
	{
		// Fades out the battle overlay if it exists; Decrement_LockCountChangeView also calls this
		// at the end of a scene change.
		if(isNoAvailMemory)
		{
			return null;
		}
		
		if( lodingInSceneBattleObj != null )
		{
			lodingInSceneBattleObj.FadeOut();
		}
		return lodingInSceneBattleObj;
	}

	public void createInSceneNotNetwork()
	{
		if(isNoAvailMemory)
		{
			return;
		}
		
		// Created once and faded in on every call, with 0.5 in the alpha slot where the other
		// overlays pass LOADINGINSCENE_ALPHA.
		if( notNetworkObj == null )
		{
			notNetworkObj = Instantiate( notNetwork );
			notNetworkObj.transform.parent = LoadingLayer.transform;
			notNetworkObj.transform.localScale = Vector3.one;
		}
		notNetworkObj.gameObject.SetActive( true );
		notNetworkObj.FadeIn(false, true, 0.5f, 0.5f);
	}
	public void closeInSceneNotNetwork()
	{
		if(isNoAvailMemory)
		{
			return;
		}
		
		if( notNetworkObj != null )
		{
			notNetworkObj.FadeOut();
		}
	}

	#region "アカウント引き継ぎ"

	/// <summary>
	/// Set by createAccount; ShowAccountMagritionConfirmBySocialAccount takes a different path when
	/// it is OTHER.
	/// </summary>
	private AccountBase.TransitionOriginalScreen TransitionFromScreen;

	/// <summary>
	/// Which account type the player picked; it chooses the text keys, the task parameters and
	/// which sign-out call is made.
	/// </summary>
	public CuteNetworkDefine.ACCOUNT_TYPE PressedTransitongButton;

	[SerializeField]
	private AccountBase accountBaseOriginal;
	
	public DialogBase createAccount(AccountBase.DisplayType type , AccountBase.TransitionOriginalScreen from, Action close_callback = null)
	{
		// The origin screen is kept in a field so the later network callback can read it.
		TransitionFromScreen = from;
		AccountBase obj = Instantiate( accountBaseOriginal );
		DialogBase dialog = obj.Init( type , from, close_callback );
		return dialog;
	}

	void DataTransferByFaceBook()
	{
		// Closes the center overlay without force, so it stays if it was opened as forced.
		GetInstance().closeInSceneCenterLoading(false);

		Wizard.SystemText systemText = Data.SystemText;

		// ログイン
		SocialServiceUtility.Instance.FbSignIn(
			delegate (bool success)
			{
				// On a successful sign-in the server is asked for the game data linked to the
				// account; the result goes to ShowAccountMagritionConfirmBySocialAccount. On
				// failure the session is signed out and an error dialog is shown.
				if ( success )
				{
					// GetGameDataBySocialAccountTaskを呼ぶ
					GetGameDataBySocialAccountTask task = new GetGameDataBySocialAccountTask();
					task.SetParameter(SocialServiceUtility.Instance.FaceBookAccountId, "3");
					StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, ShowAccountMagritionConfirmBySocialAccount, null, null, true, false, true));
				}
				else 
				{

					SocialServiceUtility.Instance.FbSignOut();
					DialogBase dialog = GetInstance().CreateDialogClose(false);
					dialog.SetSize(DialogBase.Size.M);
					dialog.SetTitleLabel(systemText.Get("Account_0013"));
					dialog.SetText(systemText.Get("Account_0014"), false);
					dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					dialog.SetPanelDepth(3000);

				}
			}
		);
	}

	/// <summary>
	/// データ引き継ぎボタン
	/// </summary>
	public void DataTransfer(Action close_callback = null)
	{
		// Same flow as DataTransferByFaceBook for the generic social service, with the service
		// type sent as text.
		Wizard.SystemText systemText = Data.SystemText;

		// ログイン
		SocialServiceUtility.Instance.SignIn(
			delegate (bool success)
			{
				if ( success )
				{
					// GetGameDataBySocialAccountTaskを呼ぶ
					GetGameDataBySocialAccountTask task = new GetGameDataBySocialAccountTask();
					task.SetParameter(SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType().ToString());
					StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, ShowAccountMagritionConfirmBySocialAccount, null, null, true, false, true));
				}
				else 
				{
					SocialServiceUtility.Instance.SignOut();
					DialogBase dialog = GetInstance().CreateDialogClose(false);
					dialog.SetSize(DialogBase.Size.M);
					dialog.SetTitleLabel(systemText.Get("Account_0013"));
					dialog.SetText(systemText.Get("Account_0014"), false);
					dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					dialog.SetPanelDepth(3000);
				}

				// Runs on either outcome, right after the request has been started, not after it
				// finishes.
				close_callback?.Invoke();
			}
		);
	}

	/// <summary>
	/// GetGameDataBySocialAccountTask終了時に呼ばれるコールバック
	/// </summary>
	public void ShowAccountMagritionConfirmBySocialAccount(NetworkTask.ResultCode resultCode)
	{
		// Chooses among three outcomes by the linked viewer id: empty, the same as the current
		// viewer, or different. The result code is not read. Button handlers are named as strings
		// for SetReturnMsg on this GameObject, so renaming those private methods breaks the
		// dialogs.
		Wizard.SystemText systemText = Data.SystemText;
		if(!string.IsNullOrEmpty(GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId))
		{
			// ゲームデータ取得に成功した場合
			// ダイアログ表示を制御
			if(GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId == Cute.Certification.ViewerId.ToString() )
			{
				// 引き継ぎ元アカウントと同じの場合
				DialogBase dialog = GetInstance().CreateDialogClose(false);	
				// The same account reached from OTHER only gets an OK dialog; reached from
				// elsewhere it offers the disconnect step instead.
				if( TransitionFromScreen == AccountBase.TransitionOriginalScreen.OTHER )
				{
					dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					dialog.SetTitleLabel(systemText.Get("Account_0020"));
					dialog.SetText(systemText.Get("Account_0044"), false);
				}
				else
				{
					dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
					dialog.SetButtonText(systemText.Get("Account_0048"));
					dialog.SetReturnMsg(gameObject, "DisconnectAccountBySocialAccountConfirm", string.Empty, string.Empty, string.Empty);

					if(PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
					{
						dialog.SetTitleLabel(systemText.Get("Account_0059"));
						dialog.SetText(
								string.Format(
								systemText.Get("Account_0060")
								, GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId
								, GetGameDataBySocialAccountTask.ChainedPlayData.UserName
								, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation
								, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited),
							false);
					}
					else if(PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
					{
						dialog.SetTitleLabel(systemText.Get("Account_0030"));
						dialog.SetText(
								string.Format(
								systemText.Get("Account_0031")
								, GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId
								, GetGameDataBySocialAccountTask.ChainedPlayData.UserName
								, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation
								, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited),
							false);
					}
					else if(PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER)
					{
						dialog.SetTitleLabel(systemText.Get("Account_0032"));
						dialog.SetText(
								string.Format(
								systemText.Get("Account_0033")
								, GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId
								, GetGameDataBySocialAccountTask.ChainedPlayData.UserName
								, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation
								, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited),
							false);
					}
				}
				dialog.SetSize(DialogBase.Size.M);
				dialog.SetPanelDepth(3000);
			}
			else
			{
				// 引き継ぎ元と引き継ぎ先アカウントが違う場合の挙動
				if(TransitionFromScreen == AccountBase.TransitionOriginalScreen.OTHER )
				{
					// 引き継ぎ先のIDは、設定からの場合、GetGameDataBySocialAccountTaskで取得してくる
					UpdateAccountBySocialAccountConfirm();				
				}
				else
				{
					// 引き継ぎ先のIDは、トップからの場合、鍵情報から取得する
					DialogBase dialog = GetInstance().CreateDialogClose(false);				
					dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_RedBtn);
					dialog.SetReturnMsg(gameObject, "UpdateAccountBySocialAccountConfirm", "DisconnectAccountBySocialAccountConfirm", "DisconnectAccountBySocialAccountConfirm", string.Empty);
					dialog.SetButtonText(systemText.Get("Account_0050"), systemText.Get("Account_0054"));
					dialog.SetTitleLabel(systemText.Get("Account_0052"));
					if(PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
					{
						dialog.SetText(
							string.Format(
							systemText.Get("Account_0061")
							, GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId
							, GetGameDataBySocialAccountTask.ChainedPlayData.UserName
							, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation
							, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited),
						false);
					}
					else if(PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
					{
						dialog.SetText(
							string.Format(
							systemText.Get("Account_0051")
							, GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId
							, GetGameDataBySocialAccountTask.ChainedPlayData.UserName
							, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation
							, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited),
						false);					
					}
					else if(PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER)
					{
						dialog.SetText(
							string.Format(
							systemText.Get("Account_0053")
							, GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId
							, GetGameDataBySocialAccountTask.ChainedPlayData.UserName
							, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation
							, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited),
						false);							
					}
					
					dialog.SetSize(DialogBase.Size.M);
					dialog.SetPanelDepth(3000);
				}
			}
		}
		else
		{
			// ゲームデータ取得に失敗したおよび未登録のアカウントを指定した場合
			// 連携先にアカウントが登録されていない場合
			DialogBase dialog = GetInstance().CreateDialogClose(false);
			// With no linked data the player is offered to link this account; every other button
			// runs CancelAccountBySocialAccount, which signs out.
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Dia_Transfer_006_Button"));
			dialog.SetReturnMsg(gameObject, "AddAccountBySocialAccountConfirm", "CancelAccountBySocialAccount", "CancelAccountBySocialAccount", "CancelAccountBySocialAccount");
			if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
			{
				dialog.SetText(systemText.Get("Account_0057"), false);
			}	
			else if(PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
			{
				dialog.SetText(systemText.Get("Account_0042"), false);
			}
			else if(PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER)
			{
				dialog.SetText(systemText.Get("Account_0017"), false);
			}
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetPanelDepth(3000);
		}
	}

	/// <summary>
	/// GetGameDataByTransactionCode終了時に呼ばれるコールバック
	/// </summary>
	public void ShowAccountMagritionConfirmByTransferCode(NetworkTask.ResultCode resultCode)
	{
		// Same three-way choice as the social account version, but by transfer code data; the
		// result code is not read.
		DialogBase dialog = GetInstance().CreateDialogClose(false);			

		// 表示メッセージを設定
		Wizard.SystemText systemText = Data.SystemText;
		dialog.SetTitleLabel(systemText.Get("Account_0018"));


		// 別引き継ぎコードIDが取得できた場合
		if(!string.IsNullOrEmpty(GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId))
		{
			// ゲームデータ取得に成功した場合
			// ダイアログ表示を制御
			if(GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId == Cute.Certification.ViewerId.ToString() )
			{
				// 引き継ぎ元アカウントと同じの場合
				// Okボタン１つ、文言は「同じアカウントと表示される場合は、引き継ぎできない 等」
				dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				dialog.SetText(systemText.Get("Account_0076"), false);
			}
			else
			{
				// 引き継ぎ元と引き継ぎ先アカウントが違う場合の挙動
				// はいを押したときのメソッドを呼び出す
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
				dialog.SetButtonText(systemText.Get("Dia_Transfer_001_Button"));
				dialog.SetReturnMsg(gameObject, "UpdateAccountByTransferCodeConfirm", string.Empty, string.Empty, string.Empty);
				dialog.SetText(
					string.Format(
					systemText.Get("Account_0019")
					, GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId
					, GetGameDataByTransitionCode.ChainedPlayDatas.UserName
					, GetGameDataByTransitionCode.ChainedPlayDatas.UserRankRotation
					, GetGameDataByTransitionCode.ChainedPlayDatas.UserRankUnlimited)
					 + "\n\n" 
					 + systemText.Get("Account_0091")
					,false);
			}
		}
		else
		{
			// ゲームデータ取得に失敗した場合
			// 考えられる失敗の例としては、引き継ぎ先アカウントにデータが存在しない等が考えられる
			// Okボタン１つ
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetText(systemText.Get("Account_0009"), false);
		}
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetPanelDepth(3000);
	}

	/// <summary>
	/// 引き継ぎコードの引き継ぎ先確認メッセージフェーズ1
	/// </summary>
	private void AddAccountBySocialAccountConfirm()
	{
		// Second step of linking: shows the current account's data and leads to
		// AddAccountBySocialAccountExecute or to cancel.
		Wizard.SystemText systemText = Data.SystemText;

		// OKボタンを押された場合のみ以下処理続行
		DialogBase dialog = GetInstance().CreateDialogClose(false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(systemText.Get("Dia_Transfer_002_Button"));
		dialog.SetTitleLabel(systemText.Get("Account_0045"));

		dialog.SetText(
			string.Format(
			systemText.Get("Account_0056")
			, Cute.Certification.ViewerId
			, GetGameDataBySocialAccountTask.NowUserName
			, GetGameDataBySocialAccountTask.NowUserRankRotation
			, GetGameDataBySocialAccountTask.NowUserRankUnlimited),
			false);
		dialog.SetPanelDepth(3000);

		dialog.SetReturnMsg(gameObject, "AddAccountBySocialAccountExecute", "CancelAccountBySocialAccount", "CancelAccountBySocialAccount", string.Empty);
	}

	/// <summary>
	/// 引き継ぎコードの引き継ぎ解除確認メッセージフェーズ1
	/// </summary>
	private void DisconnectAccountBySocialAccountConfirm()
	{
		// Shows the linked account's data and leads to DisconnectAccountBySocialAccountExecute on
		// confirm.
		Wizard.SystemText systemText = Data.SystemText;
		// OKボタンを押された場合のみ以下処理続行
		DialogBase dialog = GetInstance().CreateDialogClose(false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(systemText.Get("Dia_Transfer_003_Button"), null, null);
		dialog.SetTitleLabel(systemText.Get("Account_0049"));

		dialog.SetText(
			string.Format(
			systemText.Get("Account_0047")
			, GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId
			, GetGameDataBySocialAccountTask.ChainedPlayData.UserName
			, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation
			, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited),
			false);
		dialog.SetPanelDepth(3000);

		dialog.SetReturnMsg(gameObject, "DisconnectAccountBySocialAccountExecute", string.Empty, string.Empty, string.Empty);
	}

	/// <summary>
	/// 引き継ぎコードの引き継ぎ先確認メッセージフェーズ1
	/// </summary>
	private void UpdateAccountBySocialAccountConfirm()
	{
		// First of two confirmations before updating by social account; confirming leads to
		// UpdateAccountBySocialAccountConfirmLast.
		Wizard.SystemText systemText = Data.SystemText;
		// ２段目の引き継ぎ確認ダイアログを表示
		// 引き継ぎ先アカウント確認用ダイアログ

		DialogBase dialog = GetInstance().CreateDialogClose(false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(systemText.Get("Dia_Transfer_004_Button"));
		dialog.SetReturnMsg(gameObject, "UpdateAccountBySocialAccountConfirmLast", "CancelAccountBySocialAccount", "CancelAccountBySocialAccount", string.Empty);
		dialog.SetText(
			string.Format(
			systemText.Get("Account_0019")
			, GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId
			, GetGameDataBySocialAccountTask.ChainedPlayData.UserName
			, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation
			, GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited),
			false);
		dialog.SetTitleLabel(systemText.Get("Account_0018"));
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetPanelDepth(3000);
	}

	/// <summary>
	/// 引き継ぎコードの引き継ぎ先確認メッセージフェーズ1
	/// </summary>
	private void UpdateAccountBySocialAccountConfirmLast()
	{
		// Second confirmation, showing the current account's data; confirming leads to
		// UpdateAccountBySocialAccountExecute.
		Wizard.SystemText systemText = Data.SystemText;
		// OKボタンを押された場合のみ以下処理続行
		// 引き継ぎ先アカウント確認用ダイアログ

		DialogBase dialog = GetInstance().CreateDialogClose(false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(systemText.Get("Dia_Transfer_004_Button"));
		dialog.SetTitleLabel(systemText.Get("Account_0045"));

		dialog.SetText(
			string.Format(
			systemText.Get("Account_0046")
			, Wizard.PlayerStaticData.UserViewerID
			, GetGameDataBySocialAccountTask.NowUserName
			, GetGameDataBySocialAccountTask.NowUserRankRotation
			, GetGameDataBySocialAccountTask.NowUserRankUnlimited),
			false);
		dialog.SetPanelDepth(3000);

		dialog.SetReturnMsg(gameObject, "UpdateAccountBySocialAccountExecute", "CancelAccountBySocialAccount", "CancelAccountBySocialAccount", string.Empty);
	}
		
	/// <summary>
	/// 引き継ぎコードの引き継ぎ先確認メッセージフェーズ1
	/// </summary>
	private void UpdateAccountByTransferCodeConfirm()
	{
		// Shows the current account's data; confirming runs UpdateAccountByTransitionCodeExecute.
		Wizard.SystemText systemText = Data.SystemText;
		// OKボタンを押された場合のみ以下処理続行
		// 引き継ぎ先アカウント確認用ダイアログ

		DialogBase dialog = GetInstance().CreateDialogClose(false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(systemText.Get("Dia_Transfer_005_Button"));
		dialog.SetTitleLabel(systemText.Get("Account_0045"));

		dialog.SetText(
			string.Format(
			systemText.Get("Account_0046")
			, Wizard.PlayerStaticData.UserViewerID
			, GetGameDataByTransitionCode.NowUserName
			, GetGameDataByTransitionCode.NowUserRankRotation
			, GetGameDataByTransitionCode.NowUserRankUnlimited),
			false);
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetPanelDepth(3000);

		dialog.SetReturnMsg(gameObject, "UpdateAccountByTransitionCodeExecute", string.Empty, string.Empty, string.Empty);
	}

	/// <summary>
	/// 引き継ぎコードの引き継ぎ先処理実行
	/// </summary>
	private void AddAccountBySocialAccountExecute()
	{
		// The link, disconnect and update execute methods differ only in the first SetParameter
		// argument (1, 2, 3) and the result handler; this one keeps its task in a field so the
		// result dialog can read the rewards.
		_updateSocialAccountTask = new UpdateSocialAccountTask();
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			// SNSがFacebookの場合はFaceBookでは、UserIDではなく、AccountIDを取得しているので注意
			_updateSocialAccountTask.SetParameter(1, SocialServiceUtility.Instance.FaceBookAccountId, 3);
		}
		else
		{
			_updateSocialAccountTask.SetParameter(1, SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType());
		}
		StartCoroutine(Cute.Toolbox.NetworkManager.Connect(_updateSocialAccountTask, ShowAccountChainResult, null, null, true, false, true));
	}

	/// <summary>
	/// 引き継ぎ処理をキャンセルした場合の処理
	/// </summary>
	private void CancelAccountBySocialAccount()
	{
		// A GAME_CENTER choice has no sign-out call here.
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			SocialServiceUtility.Instance.FbSignOut();
		}
		else if(PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
		{
			SocialServiceUtility.Instance.SignOut();
		}
	}

	/// <summary>
	/// 引き継ぎコードの引き継ぎ解除処理実行
	/// </summary>
	private void DisconnectAccountBySocialAccountExecute()
	{
		// 設定処理
		UpdateSocialAccountTask updateSocialAccountTask = new UpdateSocialAccountTask();
		// The task is local; its result goes to ShowAccountDisconnectResult.
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			// SNSがFacebookの場合はFaceBookでは、UserIDではなく、AccountIDを取得しているので注意
			updateSocialAccountTask.SetParameter(2, SocialServiceUtility.Instance.FaceBookAccountId, 3);
		}
		else
		{
			updateSocialAccountTask.SetParameter(2, SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType());
		}
		StartCoroutine(Cute.Toolbox.NetworkManager.Connect(updateSocialAccountTask, ShowAccountDisconnectResult, null, null, true, false, true));
	}

	/// <summary>
	/// 引き継ぎコードの引き継ぎ先処理実行
	/// </summary>
	private void UpdateAccountBySocialAccountExecute()
	{
		// The update result goes to ShowAccountMagritionResult, which ends in a software reset.
		UpdateSocialAccountTask updateSocialAccountTask = new UpdateSocialAccountTask();
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			// SNSがFacebookの場合はFaceBookでは、UserIDではなく、AccountIDを取得しているので注意
			updateSocialAccountTask.SetParameter(3, SocialServiceUtility.Instance.FaceBookAccountId, 3);
		}
		else
		{
			updateSocialAccountTask.SetParameter(3, SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType());
		}
		StartCoroutine(Cute.Toolbox.NetworkManager.Connect(updateSocialAccountTask, ShowAccountMagritionResult, null, null, true, false, true));
	}

	/// <summary>
	/// 引き継ぎコードの引き継ぎ先処理実行
	/// </summary>
	private void UpdateAccountByTransitionCodeExecute()
	{
		UpdateTransitionCodeTask updateTransitionCodeTask = new UpdateTransitionCodeTask();
		// Sends the viewer id and password held by the transfer code lookup.
		updateTransitionCodeTask.SetParameter(4, GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId, GetGameDataByTransitionCode.ChainedPlayDatas.Password);
		StartCoroutine(Cute.Toolbox.NetworkManager.Connect(updateTransitionCodeTask, ShowAccountMagritionResult, null, null, true, false, true));
	}

	/// <summary>
	/// 引き継ぎコード解除処理処理が成功した場合の処理
	/// </summary>
	/// <param name="resultCode">Result code.</param>
	public void ShowAccountDisconnectResult(NetworkTask.ResultCode resultCode)
	{
		// 成功しようとしまいと処理終了通知OKボタンを表示
		DialogBase dialog = GetInstance().CreateDialogClose(false);			
		// The same OK dialog is shown whatever the result code; for FACEBOOK and GOOGLE_PLAY the
		// session is signed out first.
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

		// 表示メッセージを設定
		Wizard.SystemText systemText = Data.SystemText;
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			// FaceBookでログイン成功した場合は、念のために解除する。
			SocialServiceUtility.Instance.FbSignOut();
			dialog.SetTitleLabel(systemText.Get("Account_0062"));
		}
		else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
		{
			// Google+でログイン成功した場合は、念のために解除する。
			SocialServiceUtility.Instance.SignOut();
			dialog.SetTitleLabel(systemText.Get("Account_0034"));
		}
		else if(PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER)
		{
			dialog.SetTitleLabel(systemText.Get("Account_0035"));
		}
		dialog.SetText(systemText.Get("Account_0036"), false);
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetPanelDepth(3000);
	}

	/// <summary>
	/// 引き継ぎ処理実行結果を出力
	/// </summary>
	public void ShowAccountChainResult(NetworkTask.ResultCode resultCode)
	{
		// 成功しようとしまいと処理終了通知OKボタンを表示
		DialogBase dialog = GetInstance().CreateDialogClose(false);			
		// The message depends only on the account type; the result code is not read.
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

		// 表示メッセージを設定
		Wizard.SystemText systemText = Data.SystemText;

		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			dialog.SetTitleLabel(systemText.Get("Account_0058"));
			dialog.SetText(systemText.Get("Account_0063"), false);	
		}	
		else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
		{
			dialog.SetTitleLabel(systemText.Get("Account_0015"));
			dialog.SetText(systemText.Get("Account_0016"), false);
		}
		else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER)
		{
			dialog.SetTitleLabel(systemText.Get("Account_0055"));
			dialog.SetText(systemText.Get("Account_0064"), false);
		}
		dialog.OnClose = ( () => {
			// Once the dialog closes, a reward dialog follows when the link task recorded at least
			// one reward; on the title scene it shows a short text instead of the reward list.
			bool isGet = _updateSocialAccountTask != null && _updateSocialAccountTask.AchievedInfo._rewards.Count > 0;
			if( isGet )
			{
				DialogBase dialogAchieved = GetInstance().CreateDialogClose(false);
				dialogAchieved.SetTitleLabel(systemText.Get("Story_0029"));
				dialogAchieved.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				if( nowScene == ViewScene.Title )
				{
					dialogAchieved.SetSize(DialogBase.Size.S);
					dialogAchieved.SetText(systemText.Get("Mission_0040"), false);
				}
				else
				{
					GetInstance().createInSceneCenterLoading();
					dialogAchieved.SetSize(DialogBase.Size.M);
					// The reward list is built as a child of the dialog from the RewardBase
					// template, one entry per reward, then finished with EndCreate.
					var rewardBase = NGUITools.AddChild(dialogAchieved.gameObject, _rewardBase.gameObject).GetComponent<Wizard.RewardBase>();
					for(int i=0;i<_updateSocialAccountTask.AchievedInfo._rewards.Count;++i)
					{
						rewardBase.AddReward( _updateSocialAccountTask.AchievedInfo._rewards[i] );
					}
					rewardBase.EndCreate();
				}
			}
		});

		dialog.SetSize(DialogBase.Size.M);
		dialog.SetPanelDepth(3000);
	}

	/// <summary>
	/// 引き継ぎコードの引き継ぎ先処理終了時のダイアログ制御を行う
	/// </summary>
	public void ShowAccountMagritionResult(NetworkTask.ResultCode resultCode)
	{
		// 成功しようとしまいと処理終了通知OKボタンを表示
		DialogBase dialog = GetInstance().CreateDialogClose(false);			
		// One OK dialog whatever the result; its button runs AccountMigrationResultReset by name.
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

		// 表示メッセージを設定
		Wizard.SystemText systemText = Data.SystemText;
		dialog.SetTitleLabel(systemText.Get("Account_0020"));
		dialog.SetReturnMsg(gameObject, "AccountMigrationResultReset", string.Empty, string.Empty, string.Empty);
		dialog.SetText(Data.SystemText.Get("Account_0021"), false);
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetPanelDepth(3000);
		dialog.SetFadeButtonEnabled(false);
	}

	/// <summary>
	/// アカウント引き継ぎ処理の終了時起動
	/// </summary>
	public void AccountMigrationResultReset()
	{
		// The recovery file is deleted before the reset so the next start does not try to resume a
		// battle from the old account.
		Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
		SoftwareReset.exec();
	}
	#endregion


	public Wizard.RankWinnerReward createRankWinnerReward()
	{
		// Placed under the loading root, then every sprite without an atlas gets one from
		// GetAtlasList.
		var rankReward
			= NGUITools.AddChild(UIRootLoadingTransform.gameObject, _rankWinnerReward.gameObject)
			.GetComponent<Wizard.RankWinnerReward>();
			
		AttachAtlas(rankReward.gameObject);
		return rankReward;
	}

	/// <summary>
	/// クリスタル購入 起動
	/// </summary>
	/// <param name="isPlaySe">起動時に決定SE(SYS_BTN_DECIDE)を鳴らすか否か</param>
	/// <param name="scrollToProductId">起動完了時に、指定したプロダクトIDのアイテムにスクロールする場合は指定</param>
	public void createBuyCrystal(bool isPlaySe = true, string scrollToProductId = null, bool onlyInputBirthday = false, Action onCancel = null, Action onFinish = null, bool isSpecialCrystal = false)
	{
		//ダイアログ起動SE
		if(isPlaySe == true)
		{
			// Plays the decide sound only when asked.
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		}

		// Data.Load.data must be loaded: the special crystal dialog is chosen when it is enabled
		// and the call is not birthday-only.
		if (!onlyInputBirthday && Data.Load.data.user_crystal_count.EnableSpecialCrystal)
		{
			CreateLegendCrystalDialog(scrollToProductId, onCancel, onFinish);
		}
		else
		{
			InstantiateCrystalDialog(scrollToProductId, onlyInputBirthday, onCancel, onFinish, isSpecialCrystal);
		}
	}

	public void CreateLegendCrystalDialog(string scrollToProductId = null, Action onCancel = null, Action onFinish = null)
	{
		SpecialCrystalDialog.Create(_legendCrystalBuyDialogPrefab, scrollToProductId, onCancel, onFinish);
	}

	public void InstantiateCrystalDialog(string scrollToProductId = null, bool onlyInputBirthday = false, Action onCancel = null, Action onFinish = null, bool isSpecialCrystal = false)
	{
		// 通常Crystal
		var paymentPC = PaymentPC.GetInstance();
		// The purchase list opens only after the product list arrives; a failure shows
		// PaymentListErrorDialog. Each call adds the two handlers again.
		paymentPC.initialize();
		paymentPC.ProductListFailed += PaymentListErrorDialog;
		paymentPC.ProductListSucceeded += () => { openItemList(scrollToProductId, onlyInputBirthday, onCancel, onFinish, isSpecialCrystal); };
	}

	public void CreateLootBoxRegulationDialog(PlayerStaticData.LootBoxType type)
	{
		string titleId;
		string textId;

		// Types without a case return without showing any dialog.
		switch (type)
		{
			case PlayerStaticData.LootBoxType.GACHA:
				titleId = "Dia_LootBox_002_Title";
				textId = "Dia_LootBox_002_Body";
				break;
			case PlayerStaticData.LootBoxType.TWOPICK:
				titleId = "Dia_LootBox_003_Title";
				textId = "Dia_LootBox_003_Body";
				break;
			case PlayerStaticData.LootBoxType.SEALED:
				titleId = "Dia_LootBox_Sealed_Title";
				textId = "Dia_LootBox_Sealed_Body";
				break;
			case PlayerStaticData.LootBoxType.COLOSSEUM:
				titleId = "Dia_LootBox_004_Title";
				textId = "Dia_LootBox_004_Body";
				break;
			case PlayerStaticData.LootBoxType.SPECIAL_CRYSTAL:
				titleId = "Dia_LootBox_005_Title";
				textId = "Dia_LootBox_005_Body";
				break;
			default:
				return;
		}

		DialogBase dialog = GetInstance().CreateDialogClose(false);
		dialog.SetSize(DialogBase.Size.S);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetPanelDepth(3000);

		dialog.SetTitleLabel(Data.SystemText.Get(titleId));
		dialog.SetText(Data.SystemText.Get(textId), false);
	}

	public void CreatePurchaseNotificationLootBoxDialog(string titleLabel, string itemText, Action onClickPayment, Action onClickCancel)
	{
		DialogBase dialog = GetInstance().CreateDialogClose();
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(titleLabel);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(Data.SystemText.Get("Dia_BuyCrystal_004_Button"));
		dialog.SetPanelDepth(3000);
		dialog.onPushButton1 = onClickPayment;
		dialog.onPushButton2 = onClickCancel;

		string str = Data.SystemText.Get("Dia_LootBox_001", new string[] { itemText });
		// One extra line is added for a regulated GACHA and one shared line when any of TWOPICK,
		// SEALED or COLOSSEUM is regulated. Example: GACHA and SEALED regulated gives the base
		// text plus two lines.
		if (Wizard.PlayerStaticData.IsLootBoxRegulation(Wizard.PlayerStaticData.LootBoxType.GACHA))
		{
			str = str + "\n" + Data.SystemText.Get("Dia_LootBox_Item_001");
		}
		if (Wizard.PlayerStaticData.IsLootBoxRegulation(Wizard.PlayerStaticData.LootBoxType.TWOPICK)
			|| Wizard.PlayerStaticData.IsLootBoxRegulation(Wizard.PlayerStaticData.LootBoxType.SEALED)
			|| Wizard.PlayerStaticData.IsLootBoxRegulation(Wizard.PlayerStaticData.LootBoxType.COLOSSEUM))
		{
			str = str +  "\n" + Data.SystemText.Get("Dia_LootBox_Item_002");
		}
		dialog.SetText(str, false);
	}

	/// <summary>
	/// リプレイダイアログ 起動
	/// </summary>
	public void CreateReplayDialog()
	{
		// The dialog is hidden until SetupContents has filled in the replay items; choosing a
		// replay then closes it.
		var dialogPrefab = UnityEngine.Object.Instantiate(replayDialogPrefab);
		var script = dialogPrefab.GetComponent<Wizard.ReplayDialog>();
		// ダイアログを作る
		var dialog = GetInstance().CreateDialogClose(false);
		dialog.SetSize(DialogBase.Size.XL);
		dialog.SetTitleLabel(Data.SystemText.Get("OtherTop_0033"));
		dialog.SetObj(dialogPrefab);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
		dialog.SetDisp(false);

		// リプレイを必要量載せる
		script.SetupContents(Data.ReplayInfo.Items, ()=>
		{
			// ダイアログを出す
			dialog.SetDisp(true);
			// リプレイ閲覧のアクションを設定
			script.OnClickReplayButton = () =>
			{
				// ダイアログを閉じる
				dialog.Close();
			};
		});
	}
	
	[SerializeField]
	private GameObject replayDialogPrefab;

	/// <summary>
	/// リスト取得失敗時
	/// </summary>
	public void PaymentListErrorDialog()
	{
		// バトル中は操作不能にしているため処理を飛ばす
		if(BattleMgrBase.GetIns() != null)
		{
			// Skipped during battle, when a battle manager exists.
			return;
		}
		
		var dialog = GetInstance().CreateDialogClose(false);
		dialog.SetTitleLabel(Data.SystemText.Get("Shop_0094"));
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetText(Data.SystemText.Get("Shop_0093"), false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		// Uses depth 100, lower than the 3000 used by the other account and shop dialogs here.
		dialog.SetPanelDepth(100);
	}

	/*=====================================<NGUI一時表示用>=====================================*/
	#region NGUI一時表示用

	public DialogBase CreateSupportDialog(string errorCode = null)
	{

		// The OK button reads the support URL from the dialog part, sends the client trace logs,
		// and opens the URL once sending has finished.
		DialogBase dialog = CreateDialogClose();
		dialog.SetSize(DialogBase.Size.XL);

		Wizard.SystemText systemText = Data.SystemText;
		dialog.SetTitleLabel(systemText.Get("Contact_Dialog_001_Header"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetButtonText(systemText.Get("Contact_Dialog_001_Button"));

		GameObject support = Instantiate( _support );
		dialog.SetObj( support );
		DialogSupport ds = support.GetComponent<DialogSupport>();
		ds.ErrorCode = errorCode;


		dialog.onPushButton1 = () => {
			string url = ds.GetUrl();
			PrepareOpenUrl(() => {
				LocalLog.SendAllClientTraceLog(()=>{
					Application.OpenURL(url);
				});
			});
		};
		return dialog;
	}

	public DialogBase CreateReportToManagementDialog( long battleId = -1 )
	{
		Wizard.SystemText systemText = Data.SystemText;
		// Confirm does not close the window (isNotCloseWindowButton1); DialogReportToManagement
		// handles the confirm and closes as it sees fit. A battleId of -1 is the default.
		DialogBase dialog = CreateDialogClose();
		dialog.SetSize(DialogBase.Size.XL);
		dialog.SetTitleLabel( systemText.Get("Con_Management_002_Title") );
		dialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_CancelBtn );
		dialog.SetButtonText( systemText.Get("Con_Management_005_Button") );

		GameObject obj = Instantiate(_reportToManagementDialogParts.gameObject);
		obj.GetComponentInChildren<UIInput>().selectAllTextOnFocus = false;
		DialogReportToManagement dialogScript = obj.GetComponent<DialogReportToManagement>();
		dialogScript.Init(dialog, battleId);

		dialog.SetObj(obj);

		dialog.onPushButton1 = () => {
			dialogScript.OnPushConfirmButton();
		};
		dialog.isNotCloseWindowButton1 = true;

		return dialog;
	}

	private void PrepareOpenUrl(Action onFinish)
	{
		// Runs onFinish at once; all URL opening in this class passes through this one method.
		onFinish();
	}

	public void OpenUrl(string url)
	{
		PrepareOpenUrl(() => {
			Application.OpenURL(url);
		});
	}

	public enum UrlType
	{
		POLICY,				//ポリシー
		FACEBOOK,			//Facebook引き継ぎ
		RECOMMENDED_DEVICE,	//推奨端末リンク
		GAME_GUIDE,			// ゲーム案内
		NICONICO,			// ニコニコアカウント引き継ぎ
		NICONICO_PUBLISH,	// ニコニコ生配信
	}

	public DialogBase CreateOpenURLWindow( UrlType type ){
		// The FACEBOOK type opens no URL: its confirm button starts DataTransferByFaceBook
		// instead. Only some types raise the dialog depth to 3000.
		string serverURL = CustomPreference.GetApplicationServerURL();
		string getLangURL = "?lang=" + CustomPreference.GetTextLanguage();
		string openUrl = null;
		string titleStr = null;
		DialogBase dialog = CreateDialogClose();
		Wizard.SystemText st = Data.SystemText;

		switch (type)
		{
			case UrlType.POLICY:
				dialog.SetPanelDepth(3000);
				openUrl = serverURL + "information/policy" + getLangURL;
				titleStr = "OtherTop_0009";
				break;
			case UrlType.FACEBOOK:
				titleStr = "Account_0038";
				break;
			case UrlType.RECOMMENDED_DEVICE:
				titleStr = "Common_0134";
				openUrl = "https://game.example/device.php";
				break;
			case UrlType.GAME_GUIDE:
				openUrl = st.Get("URL_0012_steam");
				titleStr = "OtherTop_0021";
				break;
			case UrlType.NICONICO:
				dialog.SetPanelDepth(3000);
				titleStr = "VideoHosting_0034";
				openUrl = "https://account.nicovideo.jp/rules/account";
				break;
			case UrlType.NICONICO_PUBLISH:
				dialog.SetPanelDepth(3000);
				titleStr = "VideoHosting_0035";
				openUrl = "http://live.nicovideo.jp/static/rule.html";
				break;
		}
		dialog.SetTitleLabel(st.Get(titleStr));
		dialog.SetText(st.Get("Common_0208"), false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(st.Get("Dia_Web_001_Button"));
		dialog.onPushButton1 = () => {
			PrepareOpenUrl(()=>{
			// The chosen type and URL are captured by the closure and used when the button is
			// pressed.
			if (type == UrlType.FACEBOOK)
			{
				DataTransferByFaceBook();
			}
			else
			{
				Application.OpenURL(openUrl);
			}
			});
		};
		return dialog;
	}

	public bool IsWizardSetupFinish()
	{
		// The card methods below all forward to the UIBase_CardManager found on this object in
		// Awake.
		return uiCardManager.IsWizardSetupFinish();
	}

	public IEnumerator CardLoadResident()
	{
		return uiCardManager.LoadResident();
	}

	public void UnloadCardResident()
	{
		uiCardManager.UnloadResident();
	}

	/// <summary>
	/// マイページ、デッキタブ以外で使う
	/// </summary>
	public bool MyPageHomeCardLoadDeck(GameObject returnObj, DeckData deckData, int layer, Format format)
	{
		return uiCardManager.MyPageHomeCreateCustomDeckCard( returnObj, deckData, layer, false, format );
	}

	/// <summary>
	/// マイページ、デッキタブ以外で使う
	/// </summary>
	public bool MyPageHomeCardLoadDefaultDeck( GameObject returnObj, int deckNum, int layer )
	{
		return uiCardManager.MyPageHomeCreateDefaultDeckCard( returnObj, deckNum, layer, false );
	}

	public void CardLoadSelect( GameObject returnObj, IList<int> CardNums, int layer, bool is2D = false, Action onFinish = null, bool isDefaultSleeve = false, CardMaster.UseType cardMasterUseType = CardMaster.UseType.Default )
	{
		uiCardManager.CrateSelectCard(returnObj, CardNums, layer, is2D, onFinish, isDefaultSleeve, cardMasterUseType);
	}

	public void CardLoadGachaPack(GameObject returnObj, IList<int> CardNums, int layer, bool is2D, int sleeveId = 3000011)
	{
		// The gacha card pack coroutine runs on this component, so it stops when this object is
		// disabled or destroyed.
		StartCoroutine(uiCardManager.CreateGachaCardPack(returnObj, CardNums, layer, is2D, sleeveId));
	}

	public bool isCardCreatEnd()
	{
		return uiCardManager.getCreateEndFlag();
	}

	public List<UIBase_CardManager.CardObjData> getCardListObjs()
	{
		return uiCardManager.getCardListObjs();
	}

	public List<UIBase_CardManager.CardObjData> getSelectCardListObjs()
	{
		return uiCardManager.getSelectCardListObjs();
	}

	public List<UIBase_CardManager.CardObjData> getCardList2DObjs()
	{
		return uiCardManager.getCardList2DObjs();
	}

	public UIBase_CardManager getUIBase_CardManager()
	{
		return uiCardManager;
	}

	#endregion

	#region "デッキダイアログ"

	[SerializeField] private DeckListMenuUI DeckSelectOriginal = null;
	/// <summary>
	/// Holds only the most recently created deck list; DeckDialogCustomHandlerRefresh and
	/// InitializeDeckSelectFormatObj act on it.
	/// </summary>
	private DeckListMenuUI DeckListClone;
	/// <summary>
	/// Newest deck dialog at index 0; each dialog's OnClose removes itself, and closeDeckWindow
	/// closes index 0.
	/// </summary>
	private List<DialogBase> deckDialogList;
	/// <summary>
	/// Public list of deck dialogs, created in Awake; destroyed entries are purged before each
	/// append.
	/// </summary>
	public List<DialogBase> DeckDialogList { get; protected set; }

	/***************
	* デッキ選択ダイアログを生成する
	***************/
	public DialogBase CreateDeckDialogSingleFormat( // default
						List<int> activeClassIdList = null,
						bool isVisibleCreateNew = true,
						string dialogTitle = null,
						Action<DeckData> OnSelectDeck = null,
						bool isDisplayCurrentChara = true,
						Func<DeckData, DeckListMenuUI.DeckFrameCustomise> customDisplayHandler = null,
						bool isVisibleDefaultDeck = true,
						ConventionInfo conventionInfo = null,
						Format format = Format.Max,
						Action<DeckListMenuUI> customSetting = null,
						bool isVisibleLastDeck = false
						)
	{
		// The deck list loads asynchronously and is set up in the Load callback. Format.Max means
		// the current format. The title falls back to a key chosen by battle type, and only some
		// battle types get the format switcher.
		if(deckDialogList == null)
		{
			deckDialogList = new List<DialogBase>();
		}

		if(format == Format.Max)
		{
			format = Data.CurrentFormat;
		}

		DeckListClone = Instantiate(DeckSelectOriginal);
		DeckListClone.ActiveClassIDList = activeClassIdList;
		DeckListClone.DeckDisplayCustomise = customDisplayHandler;
		DeckListClone.IsActiveIncompleteDeck = isVisibleCreateNew;
		DeckListClone.ConventionInfo = conventionInfo;
		
		DeckListClone.Load(format, () => {
			DeckListClone.SetupDeckList(isVisibleCreateNew, isVisibleDefaultDeck, format);
		});
		DeckListClone.OnSelectDeck += OnSelectDeck;
		DeckListClone.IsDisplayCurrentChara = isDisplayCurrentChara;
		DeckListClone.IsVisibleLastDeck = isVisibleLastDeck;

		DialogBase dialog = CreateDialogClose();
		// Inserting at index 0 makes this the dialog that closeDeckWindow closes.
		deckDialogList.Insert(0, dialog);

		dialog.SetSize(DialogBase.Size.XL);
		dialog.SetObj(DeckListClone.gameObject);

		Wizard.SystemText systemText = Data.SystemText;
		if (dialogTitle == null)
		{
			switch(GameMgr.GetIns().GetDataMgr().m_BattleType)
			{
			case DataMgr.BattleType.FREEBATTLE:
				dialogTitle = systemText.Get("Battle_0005");
				break;
			case DataMgr.BattleType.RANKBATTLE:
				dialogTitle = systemText.Get("Battle_0006");
				break;
			case DataMgr.BattleType.ROOMBATTLE:
			case DataMgr.BattleType.ROOMTWOPICK:
				dialogTitle = systemText.Get("Battle_0007");
				break;
			case DataMgr.BattleType.COLOSSEUM_NORMAL:
			case DataMgr.BattleType.COLOSSEUM_HOF:
				dialogTitle = systemText.Get("Battle_0488");
				break;
			}
		}

		dialog.SetTitleLabel(dialogTitle);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);

		// ROOMTWOPICK and COLOSSEUM_HOF get a title but no format switcher.
		switch(GameMgr.GetIns().GetDataMgr().m_BattleType)
		{
		case DataMgr.BattleType.FREEBATTLE:
		case DataMgr.BattleType.RANKBATTLE:
		case DataMgr.BattleType.ROOMBATTLE:
		case DataMgr.BattleType.COLOSSEUM_NORMAL:
			DeckListClone.InitializeFormatObj( dialog, format, dialogTitle );
			break;
		}

		// Assigning OnClose replaces any handler set before on this dialog.
		dialog.OnClose = () => {
			deckDialogList.Remove(dialog);
		};

		DeckDialogList.RemoveAll(num => num == null);
		DeckDialogList.Add(dialog);

		customSetting?.Invoke(DeckListClone);

		return dialog;
	}

	private void DeckListMenuSetting(bool disableAllEmptyPage, List<int> activeClassIdList, bool isDisplayCurrentChara,
		Func<DeckData, DeckListMenuUI.DeckFrameCustomise> customDisplayHandler, bool isActiveIncompleteDeck,
		bool enableHeaderColorChangeDynamicByFormat, Action<DeckData> OnSelectDeck)
	{
		// OnSelectDeck is added with +=, so every handler given here is called.
		DeckListClone.DisableAllEmptyPage = disableAllEmptyPage;
		DeckListClone.ActiveClassIDList = activeClassIdList;
		DeckListClone.IsDisplayCurrentChara = isDisplayCurrentChara;
		DeckListClone.DeckDisplayCustomise = customDisplayHandler;
		DeckListClone.IsActiveIncompleteDeck = isActiveIncompleteDeck;
		DeckListClone.EnableHeaderColorChangeDynamicByFormat = enableHeaderColorChangeDynamicByFormat;
		DeckListClone.OnSelectDeck += OnSelectDeck;
	}

	private DialogBase CreateDialogForDeckListUI(DeckListMenuUI deckList)
	{
		// The dialog starts inactive and is shown by the Load callback of its caller;
		// deckDialogList must already exist.
		DialogBase dialog = CreateDialogClose();
		deckDialogList.Insert(0, dialog);

		dialog.SetSize(DialogBase.Size.XL);
		dialog.SetObj(deckList.gameObject);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);

		dialog.OnClose = () => {
			deckDialogList.Remove(dialog);
		};

		DeckDialogList.RemoveAll(num => num == null);
		DeckDialogList.Add(dialog);
		dialog.gameObject.SetActive(false);

		return dialog;
	}

	// 全フォーマットダイアログ生成
	public DialogBase CreateDeckDialogAllFormat(
		Action<DeckData> OnSelectDeck
		, string titleLabel
		, List<int> activeClassIdList = null
		, bool isDisplayCurrentChara = true
		, Func<DeckData, DeckListMenuUI.DeckFrameCustomise> customDisplayHandler = null
		, bool isActiveIncompleteDeck = true
		, bool isVisibleCreateNew = false
		, bool isVisibleDefaultDeck = true
		, bool enablePreRelease = false
		, bool isVisibleLastDeck = false
		)
	{
		// Loads every format and shows Rotation and Unlimited decks as tabs, plus PreRotation when
		// enabled; the dialog appears only once that load completes.
		if(deckDialogList == null)
		{
			deckDialogList = new List<DialogBase>();
		}
		
		DeckListClone = Instantiate(DeckSelectOriginal);

		// DeckListUIの値を設定
		DeckListMenuSetting( true, activeClassIdList, isDisplayCurrentChara, customDisplayHandler, isActiveIncompleteDeck,
			true, OnSelectDeck);

		var dataMgr = GameMgr.GetIns().GetDataMgr();
		var dialog = CreateDialogForDeckListUI(DeckListClone);
		DeckListClone.IsEnablePageSelectLoop = true;
		DeckListClone.IsVisibleLastDeck = isVisibleLastDeck;

		// データロード
		DeckListClone.Load(Format.All, () => {
			// ダイアログ描画
			dialog.gameObject.SetActive( true );
			DeckListClone.InitializeFormatObjForDynamic(dialog, titleLabel);

			// 表示するデッキのリストアップ
			var deckLists = new List<List<DeckData>>();
			var rotationDecks = dataMgr.GetDeckList(Format.Rotation);
			var unlimitedDecks = dataMgr.GetDeckList(Format.Unlimited);
			deckLists.Add(rotationDecks);
			deckLists.Add(unlimitedDecks);
			if(enablePreRelease)
			{
				deckLists.Add(dataMgr.GetDeckList(Format.PreRotation));
			}

			// With default decks hidden and neither Rotation nor Unlimited holding a deck with
			// cards, the page titles are hidden too.
			if( isVisibleDefaultDeck == false) // デフォルトデッキを表示しない
			{
				if( rotationDecks.Find(data => (!data.IsNoCard()))  == null)
				{
					if( unlimitedDecks.Find(data => (!data.IsNoCard()))  == null)
					{
						// ローテ、アンリ両方デフォルトデッキしかない場合
						DeckListClone.IsVisiblePageTitle = false;
					}
				}
			}

			// ローテ、アンリをタブづけしてセットアップ
			DeckListClone.SetupDeckList(deckLists, isVisibleCreateNew, isVisibleDefaultDeck, false, true);
		});
		dialog.SetTitleLabel(titleLabel);

		return dialog;
	}

	/// <summary>
	/// Must apply after CreateDeckDialogForAllFormat
	/// </summary>
	public void InitializeDeckSelectFormatObj(List<DeckData> rotationDeckList, List<DeckData> unlimitedDeckList, DialogBase dialog, string title )
	{
		// Picks the format to show: Rotation when it has a deck with cards, else Unlimited, else
		// Max; a stored last choice other than Max overrides. Example: only Unlimited has a real
		// deck but Rotation was chosen last time, so Rotation is shown.
		Format toDisplayFormat = Format.Max;
		if (rotationDeckList.Count(deck => !deck.IsNoCard()) > 0)
		{
			toDisplayFormat = Format.Rotation;
		}
		else if (unlimitedDeckList.Count(deck => !deck.IsNoCard()) > 0)
		{
			toDisplayFormat = Format.Unlimited;
		}

		Format lastSelectedFormat = (Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_FORMAT);

		if (lastSelectedFormat != Format.Max)
		{
			toDisplayFormat = lastSelectedFormat;
		}

		DeckListClone.InitializeFormatObj(dialog, toDisplayFormat, title);
	}

	/*=====================================<デッキ関連>=====================================*/

	/***************
	* デッキ編成カードダイアログを生成する
	* activeClassIdList : 選択可能なクラスのリスト
	* isDisplayCurrentChara : 現在のキャラクターのデッキを表示させるか
	* customDisplayHandler : カスタマイズが必要ならデリゲートで渡す。nullなら既定
	***************/
	public DialogBase CreateDeckDialogDeckList(
		List<List<DeckData>> deckList
		, bool isVisibleCreateNew
		, string customDeckHeader
		, Action<DeckData> OnSelectDeck
		, bool isVisibleDefaultDeck
		, bool disableAllEmptyPage
		, bool isDisplayCurrentChara = true
		, List<int> activeClassIdList = null
		, Func<DeckData, DeckListMenuUI.DeckFrameCustomise> customDisplayHandler = null
		, bool isActiveIncompleteDeck = true
		, Format format = Format.Max
		, bool needRequestDeckListAPI = true
		, bool isVisiblePageTitle = true
		, Func<DeckData, string> deckHeaderCustomize = null
		, bool enableFormatDisplayChangeDynamic = false
		, Action<DeckListMenuUI, DialogBase> onSetupBeforeLoad = null
		, Action<DeckListMenuUI> onSetupAfterLoad = null
		, bool enableFirstViewLastUseDeck = false
		, bool isVisibleLastDeck = false // 最近使ったデッキの余計な情報を除くモード
		)
	{
		// Flattens the given lists into one list for Load and sets up the same lists as pages once
		// loading completes; Format.Max means the current format.
		if(deckDialogList == null)
		{
			deckDialogList = new List<DialogBase>();
		}
		if(format == Format.Max)
		{
			format = Data.CurrentFormat;
		}

		var ls = new List<DeckData>();
		foreach( var list in deckList)
		{
			ls.AddRange(list);
		}

		DeckListClone = Instantiate(DeckSelectOriginal);

		DeckListClone.DeckHeaderCustomize = deckHeaderCustomize;

		DeckListMenuSetting(disableAllEmptyPage, activeClassIdList, isDisplayCurrentChara, customDisplayHandler,
			isActiveIncompleteDeck, enableFormatDisplayChangeDynamic, OnSelectDeck);
		DeckListClone.IsVisiblePageTitle = isVisiblePageTitle;
		DeckListClone.IsVisibleLastDeck = isVisibleLastDeck;

		var dialog = CreateDialogForDeckListUI(DeckListClone);

		DeckListClone.Load(format, () => {
			DeckListClone.SetupDeckList( deckList, isVisibleCreateNew, isVisibleDefaultDeck, false, enableFirstViewLastUseDeck);
			onSetupAfterLoad?.Invoke(DeckListClone);
			dialog.gameObject.SetActive(true);
		}, ls, needRequestDeckListAPI);

		// The custom header is applied only while page titles are shown.
		if(isVisiblePageTitle && !string.IsNullOrEmpty(customDeckHeader))
		{
			DeckListClone.SetCustomDeckHeaderOverride(customDeckHeader);
		}

		// Runs right after Load has been started, before its completion callback when loading is
		// asynchronous.
		onSetupBeforeLoad?.Invoke(DeckListClone, dialog);

		return dialog;
	}

	/***************
	* デッキ選択ダイアログを２段組で生成する
	***************/
	public DialogBase CreateDeckDialogDeckList_FormatHead(string title, List<DeckData> deckList, bool isVisibleCreateNew, string customDeckHeader, Action<DeckData> OnSelectDeck, bool isVisibleDefaultDeck, bool disableAllEmptyPage, bool isDisplayCurrentChara = true, List<int> activeClassIdList = null, Func<DeckData, DeckListMenuUI.DeckFrameCustomise> customDisplayHandler = null, bool isActiveIncompleteDeck = true, Format format = Format.Max, bool needRequestDeckListAPI = true, bool isVisiblePageTitle = true )
	{
		// Wraps the single list as one page, then sets the title and format switcher on the dialog
		// just created.
		var list = new List<List<DeckData>>();
		list.Add( deckList );
		DialogBase dialog = CreateDeckDialogDeckList( list, isVisibleCreateNew, customDeckHeader, OnSelectDeck, isVisibleDefaultDeck, disableAllEmptyPage, isDisplayCurrentChara, activeClassIdList, customDisplayHandler, isActiveIncompleteDeck, format, needRequestDeckListAPI, isVisiblePageTitle );
		dialog.SetTitleLabel(title);
		DeckListClone.InitializeFormatObj( dialog, format, title );
		return dialog;
	}

	/***************
	* デッキ選択ダイアログ内のデッキを表示可能かを再チェックする
	* おてつだいが完了した、カードの組み合わせが変わった、などの時にコールする
	***************/
	public void DeckDialogCustomHandlerRefresh()
	{
		if(DeckListClone != null)
		{
			// Only the most recently created deck list is refreshed.
			DeckListClone.RefreshDeckSelectable();
		}
	}

	/***************
	* 最後に表示したデッキウィンドウをキャンセルとして閉じる
	***************/
	public void closeDeckWindow()
	{
		if( deckDialogList != null && deckDialogList.Count > 0 )
		{
			// Index 0 holds the newest deck dialog, because creators insert at the front.
			deckDialogList[0].CloseWithoutSelect();
		}
	}

	#endregion

	public void setBackScene( GameObject obj , UIManager.ViewScene backScene )
	{
		// The entry is keyed by the current scene, not by backScene, and replaces any earlier one.
		var base_obj = obj.GetComponent<UIBase>();
		base_obj.setBackScene( backScene );
		if (BackSceneDict.ContainsKey(nowScene))
		{
			BackSceneDict[nowScene] = base_obj;
		}
		else
		{
			BackSceneDict.Add(nowScene, base_obj);
		}
	}

	public Dictionary<ViewScene , UIBase> BackSceneDict = new Dictionary<ViewScene, UIBase>();

	public TopBar CreateTopBar( GameObject obj , string titleMsg , ViewScene backScene = ViewScene.None , bool MoneyDraw = true ,UIManager.ChangeViewSceneParam Param = null)
	{
		// Returns null when GameMgr is missing, before any top bar is built.
		if (GameMgr.GetIns() == null)
		{
			return null;
		}

		TopBar topbar = TopBar.Create( OriginalTopBar , obj , titleMsg , MoneyDraw );
		// Registers the labels so later crystal and rupy updates reach this bar.
		m_RupyLabelList.Add( topbar.rupyLabel );
		m_CrystalLabelList.Add( topbar.crystalLabel );
		setBackScene( obj , backScene );
		SetBackButtonParameter(Param);
		topbar.SetBackButtonEvent( obj , backScene , null );
		return topbar;
	}

	public Dictionary<ViewScene , ChangeViewSceneParam> TopBarBackParameterDict = new Dictionary<ViewScene, ChangeViewSceneParam>();
	
	public void SetBackButtonParameter( ChangeViewSceneParam in_Param )
	{
		// The first parameter stored for a scene is kept; RemoveNowSceneBackButtonParameter must
		// run before a new one can be set. Example: two CreateTopBar calls in one scene keep the
		// first call's Param.
		if(false == TopBarBackParameterDict.ContainsKey(nowScene))
		{
			TopBarBackParameterDict.Add(nowScene , in_Param);
		}
	}

	public void RemoveNowSceneBackButtonParameter()
	{
		TopBarBackParameterDict.Remove(nowScene);
	}

	public void UpDateCrystalNum()
	{
		// Destroyed labels compare equal to null and are skipped; they stay in the list.
		for(int i = 0; i < m_CrystalLabelList.Count; ++i)
		{
			if (m_CrystalLabelList[i] != null)
			{
				m_CrystalLabelList[i].text = PlayerStaticData.UserCrystalCount.ToString();
			}
		}
	}

	public void UpDateRupyNum()
	{
		for(int i = 0; i < m_RupyLabelList.Count; ++i)
		{
			if (m_RupyLabelList[i] != null)
			{
				m_RupyLabelList[i].text = PlayerStaticData.UserRupyCount.ToString();
			}
		}
	}

	#region 設定ダイアログ
	[SerializeField]
	private Wizard.Dialog.Setting.SettingBase settingBaseOriginal;
	[SerializeField]
	private Wizard.Dialog.Setting.SettingFirstBattle _firstSettingOriginal;
	
	public DialogBase createSetting( Wizard.Dialog.Setting.SettingBase.Type type = Wizard.Dialog.Setting.SettingBase.Type.NORMAL )
	{
		// The settings content is built from its type first, then placed in a medium OK dialog.
		Wizard.Dialog.Setting.SettingBase setting = Instantiate( settingBaseOriginal );
		setting.Create( type );
		
		DialogBase dialog = GetInstance().CreateDialogClose();
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(Data.SystemText.Get("OtherTop_0003"));
		dialog.SetObj( setting.gameObject ,  setting.transform.localPosition );
		dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
		return dialog;
	}
	
	public void CreateFirstSetting( Action onClose )
	{
		// OnClose runs the caller's action when the dialog closes; the confirm button plays
		// SYS_BTN_DECIDE_TRANS.
		Wizard.Dialog.Setting.SettingFirstBattle setting = Instantiate( _firstSettingOriginal );
		
		DialogBase dialog = GetInstance().CreateDialogClose();
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(Data.SystemText.Get("OtherTop_0034"));
		dialog.SetObj( setting.gameObject ,  setting.transform.localPosition );
		dialog.SetFadeButtonEnabled(false);
		dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
		dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
		dialog.OnClose = onClose;
	}
	#endregion

	public IDInput CreateRoomIDInput( GameObject parentObj )
	{
		// Adds the room id input as a child of the given parent and returns its IDInput component.
		GameObject obj = NGUITools.AddChild(parentObj, roomIdInputObj);
		IDInput ID = obj.GetComponent<IDInput>();

		return ID;
	}

	public DialogBase CreateInputDialogClose( int charalimitinput , int charalimitfix , UIInput.KeyboardType keyboard = UIInput.KeyboardType.Default)
	{
		// Always parented to frontLayer, with a decision button; isNoAvailMemory is not checked
		// here.
		DialogBase dialog = InstantiateDialogOriginalClose();
		dialog.transform.parent = frontLayer.transform;
		dialog.transform.localPosition = new Vector3(0,0,0);
		dialogObjList.Add(dialog);
		dialog.transform.localScale = new Vector3(1,1,1);
		dialog.SetButtonLayout( DialogBase.ButtonLayout.DecisionBtn );

		// 入力エリア追加
		GameObject obj = NGUITools.AddChild(dialog.gameObject, dialogInputOriginalClose.gameObject);
		dialog.InputAreaObjs = obj.GetComponent<NguiObjs>();
		dialog.InputAreaObjs.gameObject.transform.localPosition = dialogInputOriginalClose.transform.localPosition;

		dialog.InputDialog = obj.GetComponent<InputDialog>();
		
		UIInputWizard[] inputObj = dialog.InputAreaObjs.GetComponentsInChildren<UIInputWizard>( true );
		if (inputObj != null)
		{
			// The delegate calls OnTouchScreenKeyboardClose by name with charalimitfix bound as
			// its argument, so that method must stay public under this name with one int
			// parameter.
			EventDelegate onTouchScreenKeyboardClose = new EventDelegate(this, "OnTouchScreenKeyboardClose");
			onTouchScreenKeyboardClose.parameters[0].value = charalimitfix;
			UIInputWizard oldInput = null;

			for (int i = 0; i < inputObj.Length; ++i)
			{
				oldInput = inputObj [i];
				oldInput.keyboardType = keyboard;
				// Each input gets the keyboard type and the typing limit; the shorter fixed limit
				// is applied when the input is submitted or loses focus.
				oldInput.characterLimit = charalimitinput;
				
				oldInput.onSubmit.Add (onTouchScreenKeyboardClose);
				oldInput.onDeselect.Add (onTouchScreenKeyboardClose);
			}
		}

		return dialog;
	}

	public void OnTouchScreenKeyboardClose( int charalimitfix )
	{
		// A limit of zero or less, as the ACCOUNT constants use, disables cutting.
		if( charalimitfix <= 0 )
		{
			return;
		}

		if( null == UIInput.current )
		{
			return;
		}

		// Text longer than the limit is cut to its first charalimitfix characters and the label
		// updated. Example: limit 12 and 16 typed characters keeps the first 12.
		if( charalimitfix < UIInput.current.value.Length )
		{
			UIInput.current.value = UIInput.current.value.Substring( 0 , charalimitfix );
			UIInput.current.label.text = UIInput.current.value;
		}
	}

	//フェードクラス

	public void CreatFadeOpen( Action onFinishCallback = null )
	{
		// The three fade methods share the one fade object made by CreatFadeObj.
		CreatFadeObj();
		nowFadeObj.setFadeOpen( onFinishCallback );
	}

	public void CreatFadeClose( Action onFinishCallback = null )
	{
		CreatFadeObj();
		nowFadeObj.setFadeClose( onFinishCallback );
	}

	public void CreatFadeBlack()
	{
		CreatFadeObj();
		nowFadeObj.setBlack();
	}

	private void CreatFadeObj()
	{
		if( nowFadeObj == null )
		{
			// Made once under LoadingLayer and reused for every fade.
			nowFadeObj  = Instantiate( feadOriginal );
			nowFadeObj.transform.parent = LoadingLayer.transform;
			nowFadeObj.transform.localScale = Vector3.one;
		}
	}

	public bool isFading()
	{
		// Fading whenever a fade object exists and is in any state other than NONE.
		return nowFadeObj != null && nowFadeObj.getFadeScene() != FadeManager.FadeScene.NONE;
	}

	public void UpdateLoadingNum( int percent )
	{
		// Tweens from the previous value to the new percent over 0.25 seconds; iTween calls the
		// method named "UpdateHandler" on this GameObject with each value.
		int start = LoadingCnt;
		LoadingCnt = percent;
		iTween.ValueTo( this.gameObject, iTween.Hash( "from", start, "to", LoadingCnt, "time", 0.25f, "onupdate", "UpdateHandler" ) );
	}

	public void fadeOutLoading()
	{
		// Both methods act only when createLoding has made the download loading screen.
		if( LoadingObjInDownLoad != null )
		{
			LoadingObjInDownLoad.fadeOutLoading();
		}
	}
	/***************
	* ローディング画面を閉じる
	***************/
	public void closeLoding()
	{
		if( LoadingObjInDownLoad != null )
		{
			LoadingObjInDownLoad.closeLoading();
		}
	}

#region "WebView"

	public void OpenWebView(WebViewType webviewtype, ActionWebviewOpen cbWebviewOpen = null, Action cbWebviewClose = null )
	{
		// Every web view entry point goes through _OpenWebView.
		_OpenWebView(webviewtype, cbWebviewOpen, cbWebviewClose);
	}

	//
	// ガチャレート画面を開く
	//
	public void OpenGachaRateWebView(int ratePackId, int packCategory = 0)
	{
		_OpenWebView(WebViewType.GACHARATE, null, null, ratePackId, packCategory);
	}

	public void OpenAnnounceWebView(string announceId)
	{
		_OpenWebView(WebViewType.ANNOUNCE, null, null, 0, 0, announceId);
	}

	// 
	// ブラウザで開きます
	//
	public void OpenWebViewDirectly(string openUrl, bool isLimited = false)
	{
		// Builds the full address from the server, the path and the base query, then shows it as a
		// link dialog.
		var url =  CustomPreference.GetApplicationServerURL() + openUrl + GetWebviewBaseQueryParameters();
		if (isLimited)
		{
			_OpenWebView(WebViewType.LIMITED_INFO, null, null, 0, 0, null, url);
		}
		else
		{
			_OpenWebView(WebViewType.INFO, null, null, 0, 0, null, url);
		}
	}

	public void OpenWebviewWithPageId(string pageId, bool isLimited = false)
	{
		// The base query already starts with '?', so the page id is appended with '&'. Example:
		// pageId "7" ends the address with "&id=7".
		var url = string.Format("{0}webview2/index#/info_detail{1}", CustomPreference.GetApplicationServerURL(), GetWebviewBaseQueryParameters());

		if (!string.IsNullOrEmpty(pageId))
		{
			url += string.Format("&id={0}", pageId);
		}

		if (isLimited)
		{
			_OpenWebView(WebViewType.LIMITED_INFO, null, null, 0, 0, null, url);
		}
		else
		{
			_OpenWebView(WebViewType.INFO, null, null, 0, 0, null, url);
		}
	}

	private void _OpenWebView(WebViewType webviewtype, ActionWebviewOpen cbWebviewOpen = null, Action cbWebviewClose = null, int ratePackId = 0, int packCategory = 0, string announceId = null, string directOpenUrl = "")
	{
		// Inside the video hosting check, a direct URL wins, then ANNOUNCE, then SEALED_GACHARATE,
		// then a caller-supplied open callback; any other type opens a browser link with the rate
		// pack id and category as format arguments, "0" and "0" for types that pass none.
		VideoHostingUtil.CheckVideoHostingAndExecAction(() =>
		{
			if(!string.IsNullOrEmpty(directOpenUrl))
			{
				ShowDialogUrl(Data.SystemText.Get(GetWebViewDialogTitleId(webviewtype)), directOpenUrl);
			}
			else if(webviewtype == WebViewType.ANNOUNCE)
			{
				OpenBrowserInsteadOfWebView(webviewtype, new string[] { announceId });
			}
			else if(webviewtype == WebViewType.SEALED_GACHARATE)
			{
				OpenBrowserInsteadOfWebView(webviewtype, new string[] { Data.ArenaData.SealedMyPageResponseData.ScheduleId.ToString() });
			}
			else if(cbWebviewOpen != null)
			{
				// The caller puts its own buttons on the web view's dialog.
				DialogBase dialog = OpenWebView_Inner(webviewtype);
				dialog.OnClose += cbWebviewClose;
				cbWebviewOpen(dialog);
			}
			else
			{
				// Used for GACHARATE and also for every other type that reaches this branch.
				var ratePackIdStr = ratePackId.ToString();
				var packCategoryStr = packCategory.ToString();
	
				OpenBrowserInsteadOfWebView(webviewtype, new string[] { ratePackIdStr, packCategoryStr });
			}
		});
	}

	private string GetWebviewBaseQueryParameters()
	{			
		// Returns "?lang=..&HASH_ID=..&SID=..&SUDID=.." built from the text language and the
		// encoded viewer, session and short device ids.
		var encodedViewerId = Cute.Certification.GetEncodedViewerId();
		var encodedSid = Cute.Certification.GetEncodedSessionId();
		var encodedSudid = Cute.Certification.GetEncodedShortUdid();
		return string.Format("?lang={0}&HASH_ID={1}&SID={2}&SUDID={3}", CustomPreference.GetTextLanguage(), encodedViewerId, encodedSid, encodedSudid);
	}

	private DialogBase OpenWebView_Inner(WebViewType webviewtype)
	{
		// A new web view may be destroyed once again, so the guard in DestroyWebView is reset
		// here.
		_isDestroyedWebView = false;

		string dialog_title_symbol = GetWebViewDialogTitleId(webviewtype);

		SetWebviewOpenUrl(webviewtype);

		// ダイアログを作る.
		DialogBase dialog = CreateDialogClose();
		// Kept so IsOpenWebViewDialog and CloseWebViewDialog can find it.
		_webViewDialog = dialog;
		dialog.SetSize(DialogBase.Size.XL);
		// With no title key the title text and line are hidden and CloseOnOff(false) is applied.
		if(dialog_title_symbol != null)
		{
			dialog.SetTitleLabel(Data.SystemText.Get(dialog_title_symbol));
		}
		else
		{
			dialog.SetTitleLabel(string.Empty);
			dialog.SetTitleLineVisible(false);
			dialog.CloseOnOff(false);
		}
		switch( webviewtype )
		{
		case WebViewType.INFO:
		case WebViewType.LIMITED_INFO:
		case WebViewType.ANNOUNCE:
			dialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);
			break;
		default:
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			break;
		}
		// Every button and close path calls DestroyWebView by name; its guard stops the web view
		// from being destroyed twice.
		dialog.SetReturnMsg( this.gameObject, "DestroyWebView","DestroyWebView","DestroyWebView","DestroyWebView" );
		dialog.SetAnchors();
		dialog.SetPanelDepth(3000);

		var curWebViewScreen = Cute.WebViewManager.getInstance().m_WebViewScreen;
		{
			// Information types size the touch collider to the dialog's web view area; other types
			// use the default size centered at the origin.
			switch( webviewtype )
			{
			case WebViewType.INFO:
			case WebViewType.LIMITED_INFO:
			case WebViewType.ANNOUNCE:
				var rect = dialog.GetWebViewDisplayRect();
				curWebViewScreen.CurBoxCollider.size = new Vector3( rect.z , rect.w , 0 );
				curWebViewScreen.CurBoxCollider.center = new Vector3( rect.x, rect.y, 0 );
				break;
			default:
				curWebViewScreen.CurBoxCollider.size = Global.WEBVIEW_NORMAL_SIZE;
				curWebViewScreen.CurBoxCollider.center = Vector2.zero;
				break;
			}

		}

		return dialog;
	}

	private string GetWebViewDialogTitleId(WebViewType webviewtype)
	{
		// Types without a case, such as NONE and INVALID, give null. TOS and PRIVACY_POLICY use
		// their "_Update" key while the agreement state is Reset.
		string title_id = null;
		switch (webviewtype)
		{
			case WebViewType.INFO:
			case WebViewType.ANNOUNCE:
				title_id = "Common_0036";
				break;
			case WebViewType.LIMITED_INFO:
				title_id = "Mission_0048";
				break;
			case WebViewType.HELP:
				title_id = "OtherTop_0006";
				break;
			case WebViewType.TOS:
				title_id = (PlayerStaticData._tosAgreementState != PlayerStaticData.AgreementState.Reset) ?
					"OtherTop_0010" :
					"OtherTop_0010_Update";
				break;
			case WebViewType.PRIVACY_POLICY:
				title_id = (PlayerStaticData._privacyPolicyAgreementState != PlayerStaticData.AgreementState.Reset) ?
					"OtherTop_0009" :
					"OtherTop_0009_Update";
				break;
			case WebViewType.COPYRIGHT:
				title_id = "OtherTop_0022";
				break;
			case WebViewType.GACHARATE:
				title_id = "Shop_0004";
				break;
			case WebViewType.LEGALTEXT:
				title_id = "Shop_0005";
				break;
			case WebViewType.FUND_SETTLEMENT:
				title_id = "Shop_0077";
				break;
			case WebViewType.SEALED_GACHARATE:
				title_id = "Sealed_GachaRateWebViewTitle";
				break;
		}
		return title_id;
	}

	private void SetWebviewOpenUrl(WebViewType webviewtype)
	{
		switch (webviewtype)
		{
			case WebViewType.ANNOUNCE:
			case WebViewType.INFO:
			case WebViewType.LIMITED_INFO:
				break;
			case WebViewType.HELP:
				break;
			case WebViewType.TOS:
				break;
			case WebViewType.PRIVACY_POLICY:
				break;
			case WebViewType.COPYRIGHT:
				break;
			case WebViewType.GACHARATE:
				break;
			case WebViewType.LEGALTEXT:
				break;
			case WebViewType.FUND_SETTLEMENT:
				break;
			case WebViewType.SEALED_GACHARATE:
				break;
		}
	}


	public enum WebViewType{
		INVALID = -1,	/**<	ボタンに種類が決まっていない	*/
		NONE = 0,	/**<	WEBVIEW未使用(GAMEコードで値の評価あり)	*/
		INFO,		/**<	お知らせ	*/
		HELP,		/**<	遊び方ガイド	*/
		COPYRIGHT,	/**<	著作権	*/
		TOS,		/**<	利用規約	*/
		PRIVACY_POLICY,	/**<	プライバシーポリシー	*/
		GACHARATE,	/**<	Gacha	*/
		LEGALTEXT,	/**<	特定商取引法	*/
		FUND_SETTLEMENT,	/** <決済資金移動業者に関する法律> */
		ANNOUNCE,	/** <お知らせ.	*/
		SEALED_GACHARATE,	/**<	SealedGacha Rate	*/
		LIMITED_INFO, /**< 期間限定お知らせ*/
	}

	public delegate void ActionWebviewOpen(DialogBase webviewDialog);

	private string GetBrowserUrl(WebViewType webviewtype)
	{
		//WebViewの不具合によるSteam向けのベータ。

		string url_id = null;
		// Maps the type to a text key; a fixed suffix is then added, so a type without a case
		// yields the suffix alone.
		switch (webviewtype)
		{
			case WebViewType.INFO:
			case WebViewType.LIMITED_INFO:
				url_id = "URL_0004";
				break;
			case WebViewType.HELP:
				url_id = "URL_0011";
				break;
			case WebViewType.TOS:
				url_id = "URL_0005";
				break;
			case WebViewType.PRIVACY_POLICY:
				url_id = "URL_0007";
				break;
			case WebViewType.COPYRIGHT:
				url_id = "URL_0006";
				break;
			case WebViewType.GACHARATE:
				url_id = "URL_0010";
				break;
			case WebViewType.LEGALTEXT:
				url_id = "URL_0009";
				break;
			case WebViewType.FUND_SETTLEMENT:
				url_id = "URL_0008";
				break;
			case WebViewType.ANNOUNCE:
				url_id = "URL_0016";
				break;
			case WebViewType.SEALED_GACHARATE:
				url_id = "URL_0017";
				break;
		}

		url_id += "_steam";

		return url_id;
	}

	private void OpenBrowserInsteadOfWebView(WebViewType webviewtype, params string[] param)
	{
		// The title and the link both come from system text; the params fill the placeholders of
		// the link text.
		string dialog_title_id = GetWebViewDialogTitleId(webviewtype);
		string browser_url_id = GetBrowserUrl(webviewtype);

		var systemText = Data.SystemText;
		string title = systemText.Get(dialog_title_id);
		string url = systemText.Get(browser_url_id, param);
		ShowDialogUrl(title, url);
	}

	public void DestroyWebView()
	{
		// Runs once per opened web view; OpenWebView_Inner clears the flag again.
		if(_isDestroyedWebView == false)
		{
			_isDestroyedWebView = true;
			
			var curWebViewScreen = Cute.WebViewManager.getInstance();
			curWebViewScreen.DestroyWebView();
			curWebViewScreen.SetCallback(null);
		}
	}

	public void CloseWebViewDialog()
	{
		// Closes the dialog, forgets it and destroys the web view, but only while the dialog is
		// still open.
		if(IsOpenWebViewDialog())
		{
			_webViewDialog.Close();
			_webViewDialog = null;
			DestroyWebView();
		}
	}

	public bool IsOpenWebViewDialog()
	{
		return _webViewDialog != null && _webViewDialog.IsOpen();
	}

	private bool _isDestroyedWebView;
	private DialogBase _webViewDialog;

#endregion

	/// <summary>
	/// Last value passed to UpdateLoadingNum; createLoding resets it to zero.
	/// </summary>
	private int LoadingCnt;

	/// <summary>
	/// 録画・配信中なら確認してから購入ダイアログを開く
	/// </summary>
	private void CheckVideoHostingRunningAndOpenItemList(string scrollToProductid, bool onlyInputBirthday = false, Action onCancel = null, Action onFinish = null, bool isSpecialCrystal = false)
	{
		if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() || SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising())
		{
			VideoHostingUtil.CreateDialogPrivacyBuyCrystalEnter(() =>
			{
				openItemList(scrollToProductid, onlyInputBirthday, onCancel, onFinish, isSpecialCrystal);
			});
		}
		else
		{
			openItemList(scrollToProductid, onlyInputBirthday, onCancel, onFinish, isSpecialCrystal);
		}
	}

	// 購入ダイアログのコンポーネントを作成して、初期化メソッドを呼び出す
	private void openItemList(string scrollToProductId, bool onlyInputBirthday = false, Action onCancel = null, Action onFinish = null, bool isSpecialCrystal = false)
	{
		// 購入ダイアログ:
		BuyCrystal itemList = Instantiate(buyCrystalOriginal);
		// Set before the dialog is built; the dialog's OnClose sets it back to false.
		IsCrystalDialogExe = true;

		DialogBase dialog = CreateDialogClose();
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(Data.SystemText.Get("Shop_0003"));
		dialog.SetObj(itemList.gameObject);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.isNotCloseWindowButton1 = true;
		dialog.SetButtonText(Data.SystemText.Get("Dia_BuyCrystal_001_Button"));
		dialog.OnClose = () =>
		{
			// Payment is finalized on close except for a birthday-only call on the special crystal
			// path. Example: isSpecialCrystal true and onlyInputBirthday false still finalizes.
			if (!(isSpecialCrystal && onlyInputBirthday))
			{
				PaymentImpl.GetInstance().finalize();
			}
			if (VideoHostingUtil.IsAutoPauseRecording() || VideoHostingUtil.IsAutoPausePublishing())
			{
				VideoHostingUtil.CreateDialogPrivacyBuyCrystalExit();
			}

			IsCrystalDialogExe = false;
		};

		// Closes the plain loading overlay with force now that the purchase dialog is up.
		closeInSceneLoading();

		CreateItemList item_list = itemList.gameObject.GetComponent<CreateItemList>();
        item_list.ParentDialogBase = dialog;
		item_list.ScrollToProductId = scrollToProductId;
		item_list.IsOnlyInputBirthday = onlyInputBirthday;
		// After a birthday update the caller's onFinish runs, and a birthday-only dialog closes
		// itself.
		item_list.OnFinishUpdateBirthday = () =>
		{
			onFinish?.Invoke();

			if (onlyInputBirthday)
			{
				dialog.Close();
			}
		};

		// The confirm button does not close the window; the item list decides what happens next.
		dialog.onPushButton1 = () => { item_list.BirthUpdateButtonClickCallBack(); };
		dialog.onPushButton2 = () => { item_list.BirthCancelButtonClickCallBack(); };
		dialog.onCloseWithoutSelect = () => { onCancel?.Invoke(); };
	}

	#region 指定したシーンでのみ有効

	//  MyPageView用のGetter
	public Wizard.Footer _Footer
	{
		get {
			// Created on first access under the MyPage camera object, with its menu switched off
			// until ShowFooterMenu turns it on.
			if (m_Footer == null)
			{
				m_Footer = NGUITools.AddChild(m_myPageUICameraObj, prefabFooter.gameObject).GetComponent<Wizard.Footer>();
				m_Footer._footerMenuObj.SetActive(false);		//OFFだけする
			}
			return m_Footer;
		}
	}

	// フッターメニュー解放
	public void DisposeFooterMenu()
	{
		if (m_Footer != null)
		{
			GameObject.Destroy(m_Footer.gameObject);
			m_Footer = null;
		}
	}

	public GameObject MyPageUICameraObj {
		get { return m_myPageUICameraObj; }
	}
	#endregion

	#region 最低レベルが1

	/***************
	* クラスIDを渡すとクラスキャラのレベルなどを取得できます
	***************/
	public CharaExps GetClassCharaExps( int selectClass )
	{
		// The level is taken from the class parameters and the exp table is indexed from zero, so
		// level 1 reads entry 0. Experience inside the level is total minus the level's start,
		// which is accumulate_exp minus necessary_exp. Example: accumulate 300, necessary 100,
		// total 250 gives start 200, 50 in level, ratio 0.5 and 50 needed.
		CharaExps exps = new CharaExps();
		var prm = GameMgr.GetIns().GetDataMgr().GetClassPrm( selectClass );
		int lv = prm.GetClassCharaLv();
		var nxtExps = Data.Load.data.class_chara_exp_list[ lv - 1 ];
		exps.ClassLv = lv;
		exps.ExpInCurrentLv = prm.GetClassCharaExp()
							- ( nxtExps.accumulate_exp - nxtExps.necessary_exp );
		exps.MaxExpInCurrentLv = nxtExps.necessary_exp;
		// A negative necessary_exp gives a full ratio of 1.0 instead of a division.
		exps.ExpRatioInCurrentLv = (nxtExps.necessary_exp < 0)
				? 1.0f : (float)exps.ExpInCurrentLv / (float)exps.MaxExpInCurrentLv;
		// Clamped at zero so experience past the level's need never reports a negative remainder.
		exps.ExpRequiredInLvUp = Mathf.Max(0, exps.MaxExpInCurrentLv - exps.ExpInCurrentLv);

		return exps;
	}

	// クラス取得系から取得できるものをまとめた型
	public class CharaExps
	{
		/// <summary>
		/// Plain result holder filled by GetClassCharaExps.
		/// </summary>
		public int ClassLv;
		public int ExpInCurrentLv;
		public int MaxExpInCurrentLv;
		public float ExpRatioInCurrentLv;
		public int ExpRequiredInLvUp;
	}
	#endregion

	#region フッターの表示切替

	/// <summary>
	/// フッターを表示する
	/// </summary>
	public void ShowFooterMenu(bool isShow)
	{
		// Reading _Footer creates the footer first when needed.
		_Footer.ShowFooterMenu(isShow);
	}
	#endregion

	#region  マイページ判定

	/// <summary>
	/// マイページのサブを開いているか
	/// </summary>
	/// <returns></returns>
	private bool IsShowMyPageSubOther()
	{
		// A destroyed MyPageMenu converts to false in Unity, as does a missing one.
		MyPageMenu myPage = MyPageMenu.Instance;
		if (myPage && myPage.IsVisible)
			return true;
		return false;
	}
	#endregion

	/************************************************
	 * UI描画用イメージを灰色にする
	 * ********************************************/
	public static void SetObjectToGrey(GameObject o, bool b)
	{
		// テキストのグレーに利用できる色
		Color textColor = (Color) (b ? LabelDefine.TEXT_COLOR_BUTTON_DISABLE : LabelDefine.TEXT_COLOR_BUTTON_ENABLE);

		// スプライト用の色
		Color spriteColor = (Color) (b ? LabelDefine.TEXT_COLOR_BUTTON_DISABLE : (Color32)Color.white);

		// Greying appends "_grey" to the name once; ungreying removes every "_grey" from it.
		string nameAdd = "_grey";
		if (b)
		{
			if (!o.name.Contains(nameAdd))
			{
				o.name += nameAdd;
			}
		}
		else
		{
			o.name = o.name.Replace(nameAdd, string.Empty);
		}

		// 自身のColliderを切り替える
		BoxCollider collider = o.GetComponent<BoxCollider>();
		if (collider != null)
		{
			// Colliders are switched off while grey so the object cannot be pressed.
			collider.enabled = !b;
		}

		// 大元はグレーに
		var sprites = o.GetComponents<UISprite>();
		for (var i = 0; i < sprites.Length; i++)
		{
			// Ungreying sets sprites to white and labels to the enable color; earlier custom
			// colors are not restored.
			sprites[i].color = spriteColor;
		}
		// 子オブジェクト含めグレーに変える
		var textures = o.GetComponentsInChildren<UITexture>(true);
		for (var i = 0; i < textures.Length; i++)
		{
			textures[i].color = spriteColor;
		}

		var sprite = o.GetComponentsInChildren<UISprite>(true);
		for (var i = 0; i < sprite.Length; i++)
		{
			sprite[i].color = spriteColor;
		}

		var widgets = o.GetComponentsInChildren<UIWidget>(true);
		for (var i = 0; i < widgets.Length; i++)
		{
			// UISprite and UILabel are UIWidgets in NGUI, so this loop recolors them too; the
			// label loop runs afterwards so labels end with the text color.
			widgets[i].color = spriteColor;
		}

		var buttons = o.GetComponentsInChildren<UIButton>(true);
		for (var i = 0; i < buttons.Length; i++)
		{
			buttons[i].defaultColor = spriteColor;
			buttons[i].disabledColor = spriteColor;
		}

		var labels = o.GetComponentsInChildren<UILabel>(true);
		for (var i = 0; i < labels.Length; i++)
		{
			labels[i].color = textColor;
		}

		var box = o.GetComponentsInChildren<BoxCollider>(true);
		for (var i = 0; i < box.Length; i++)
		{
			box[i].enabled = !b;
		}

		// カラー切り替え用のアニメ
		var colorTweener = o.GetComponentsInChildren<TweenColor>(true);
		for (var i = 0; i < colorTweener.Length; i++)
		{
			// From and to are both set to the same color, so a color tween keeps the grey or white
			// color.
			colorTweener[i].from = spriteColor;
			colorTweener[i].to = spriteColor;
		}
	}

	public void CommonRetry()
	{
		// Only raises the flags; other code acts on them.
		isErrorProc = true;
		isRetryProc = true;
	}
	
	public void CommonResetGame()
	{
		isErrorProc = true;
		// Marks the error before the software reset starts.
		SoftwareReset.exec();
	}
	
	#region 初回説明

	/// <summary>
	/// 初回説明を開くかどうかを確認。開かれるならFirstTipsを返す
	/// </summary>
	public FirstTips CheckFirstTips(FirstTips.TipsType TipsType)
	{
		// Returns null when this tips type should not open.
		if (FirstTips.IsFirstTipsOpen(TipsType))
		{
			return StartFirstTips(TipsType);
		}
		return null;
	}

	/// <summary>
	/// 初回説明を再生する
	/// </summary>
	/// <param name="TipsType">FirstTipsのタイプ</param>
	public FirstTips StartFirstTips(FirstTips.TipsType TipsType, Action onFinish = null)
	{
		// Each call builds a new tips object and replaces FirstTipsObject; it stays hidden until
		// FirstTipsStart finds no fade running.
		FirstTipsObject = Instantiate(FirstTipsPrefab) as GameObject;
		FirstTipsObject.transform.parent = creatSceneUIPoint.transform;
		FirstTipsObject.transform.localPosition = Vector3.zero;
		FirstTipsObject.transform.localScale = Vector3.one;
		FirstTips Tips = FirstTipsObject.GetComponent<FirstTips>();
		Tips.CreateTips(TipsType, onFinish);
		
		FirstTipsObject.SetActive(false);	// 画面遷移が終わるまでは出さない
		StartCoroutine(FirstTipsStart());

		return Tips;
	}

	public bool IsActiveFirstTips()
	{
		if(FirstTipsObject == null)
		{
			return false;
		}
		return FirstTipsObject.activeSelf;
	}

	/// <summary>
	/// フェードが完了するのを待って、初回説明を表示する
	/// </summary>
	public IEnumerator FirstTipsStart()
	{
		// ＵＩの画面遷移が終わるのを待つ
		while (isFading())
		{
			yield return null;
		}
		FirstTipsObject.SetActive(true);
	}

#endregion

	/// <summary>
	/// ビデオホスティングのHUDを生成する
	/// </summary>
	/// <param name="mode">HUDのモード(録画or生配信)</param>
	public void CreateVideoHostingHUD(VideoHostingHUD.HUDMode mode)
	{
		// One HUD is reused; Init runs on every call to switch its mode.
		if(null == VideoHostingHUDObject)
		{
			VideoHostingHUDObject = 
					Instantiate(VideoHostingHUDPrefab).GetComponent<VideoHostingHUD>();
			VideoHostingHUDObject.transform.parent = creatSceneUIPoint.transform;
			VideoHostingHUDObject.transform.localPosition = Vector3.zero;
			VideoHostingHUDObject.transform.localScale = Vector3.one;
		}

		VideoHostingHUDObject.Init(mode);
	}

	/// <summary>
	/// ビデオホスティングのHUDを破棄する
	/// </summary>
	public void DestroyVideoHostingHUD()
	{
		// Destroys the HUD and forgets it, so the next create call builds a new one.
		if(null == VideoHostingHUDObject)
		{
			return;
		}
		Destroy(VideoHostingHUDObject.gameObject);
		VideoHostingHUDObject = null;
	}

	public VideoHostingHUD GetVideoHostingHUD()
	{
		return VideoHostingHUDObject;
	}

	/// <summary>
	/// ビデオホスティングの設定ルートを創る
	/// </summary>
	public DialogBase CreateVideoHostingSettingRoot()
	{
		// The settings content is placed in a small dialog with one grey button and is told its
		// parent dialog.
		VideoHostingSettingRoot script = 
					Instantiate(VideoHostingSettingRootPrefab).GetComponent<VideoHostingSettingRoot>();

		DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
		
		dialog.SetSize(DialogBase.Size.S);
		dialog.SetObj(script.gameObject, script.transform.localPosition);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
		dialog.SetButtonText(Data.SystemText.Get("Common_0008"));
		script.SetParent(dialog);

		return dialog;
	}

	/// <summary>
	/// 指定したレイヤーの下層を再設定する。
	/// </summary>
	/// <param name="parentObj">親オブジェクト</param>
	/// <param name="layer">レイヤー番号</param>
	public void SetLayerRecursive(Transform parentObj, int layer)
	{
		// Depth first: the parent first, then each child's subtree.
		parentObj.gameObject.layer = layer;

		int childCount = parentObj.childCount;
		for(int i = 0 ; i< childCount ; i++)
		{
			Transform child = parentObj.GetChild(i);
			SetLayerRecursive(child, layer);
		}
	}

	/// <summary>
	/// スマホの画面の向きを決める
	/// </summary>
	public void SetDeviceOrientation()
	{
		// With the preference on, autorotation is locked to the landscape side shown now; any
		// other orientation leaves the settings as they were. With it off, both sides are allowed.
		if(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.DEVICE_ORIENTATION))
		{
			switch(Screen.orientation)
			{
				case ScreenOrientation.LandscapeLeft:
					Screen.autorotateToLandscapeLeft  = true;
					Screen.autorotateToLandscapeRight = false;
				break;

				case ScreenOrientation.LandscapeRight:
					Screen.autorotateToLandscapeLeft  = false;
					Screen.autorotateToLandscapeRight = true;
				break;
			}
		}
		else
		{
			Screen.autorotateToLandscapeLeft  = true;
			Screen.autorotateToLandscapeRight = true;
		}
	}

	/// <summary>
	/// スマホの画面の向きを決める (アプリがバックグラウンド->アクティブへ移る時)
	/// </summary>
	private IEnumerator SetDeviceOrientationFromBackGround()
	{
		// Both sides are allowed first, then the device orientation is polled each frame until it
		// reports a landscape side, which then becomes the only allowed one. With the preference
		// off nothing changes.
		if( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.DEVICE_ORIENTATION ) )
		{
			Screen.autorotateToLandscapeLeft  = true;
			Screen.autorotateToLandscapeRight = true;

			while( true )
			{
				bool is_end = false;
			
				switch( Input.deviceOrientation )
				{
					case DeviceOrientation.LandscapeLeft:
						Screen.autorotateToLandscapeLeft  = true;
						Screen.autorotateToLandscapeRight = false;
						is_end = true;
						break;

					case DeviceOrientation.LandscapeRight:
						Screen.autorotateToLandscapeLeft  = false;
						Screen.autorotateToLandscapeRight = true;
						is_end = true;
						break;
				}

				if( is_end ){
					break;
				}
				
				yield return null;
			}

		}
	}

	void OnApplicationPause( bool pauseStatus )
	{
		// アプリがバックグラウンドから Active に戻った
		if(!pauseStatus)
		{
			// Each return from the background starts a new polling coroutine.
			StartCoroutine(SetDeviceOrientationFromBackGround());
		}
	}

	void OnApplicationFocus( bool focus )
	{
		// Passes focus changes to the sound manager once GameMgr and its sound manager exist.
		if (GameMgr.GetIns() == null)
		{
			return;
		}
		SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
		if (soundMgr == null)
		{
			return;
		}
		soundMgr.OnFocus(focus);
	}

	//NGUIのスプライトにアトラスを割り当てる
	public void AttachAtlas( GameObject obj , bool isTargetChildren = true )
	{
		// Wraps the single object in a list for the main overload.
		var list = new List<GameObject>();
		list.Add( obj );
		AttachAtlas( list , isTargetChildren );
	}
	public void AttachAtlas( List<GameObject> obj_list , bool isTargetChildren = true )
	{
		var atlasList = GetAtlasList();
		// With no atlases loaded nothing is attached.
		if ( atlasList == null || atlasList.Count <= 0 )
		{
			return;
		}

		var spriteList = new List<UISprite>();
		for (var index = 0; index < obj_list.Count; ++index)
		{
			// With isTargetChildren false, every active UISprite in the scene is gathered, once
			// per list entry; repeats are harmless because a sprite that already has an atlas is
			// skipped.
			var sprites = !isTargetChildren? FindObjectsOfType<UISprite>() : obj_list[ index ].GetComponentsInChildren<UISprite>(true);

			spriteList.AddRange(sprites);
		}

		for (var i = 0; i < spriteList.Count; ++i)
		{
			var sprite = spriteList[i];
			var spriteName = sprite.spriteName;

			// Sprites that already have an atlas, have no name, or are named "collider" are left
			// alone.
			if (sprite.atlas != null || string.IsNullOrEmpty(spriteName) || spriteName == "collider")
				continue;

			bool isAttached = false;
			// The first atlas in GetAtlasList order that holds the sprite's name wins, so resident
			// atlases are tried before scene ones.
			foreach (UIAtlas atlas in atlasList)
			{
				foreach (UISpriteData data in atlas.spriteList)
				{
					if (spriteName == data.name)
					{
						sprite.atlas = atlas;
						isAttached = true;
						break;
					}
				}
				if (isAttached)
				{
					break;
				}
			}
		}
	}

	/// <summary>ウインドウを閉じる時の確認を行う。trueなら終了</summary>
	private bool WantsToQuit()
	{
		// Unity closes the application only when this returns true. A quit already chosen ends the
		// process here.
		if(_canQuit)
		{
			// 明示的に終了を選んだ場合
			// ※これ以降、Debug.LogやSystem.Log等は出力されませんので注意
			System.Diagnostics.Process.GetCurrentProcess().Kill();
			return true;
		}

		// A software reset may close the application without asking.
		if(Cute.SoftwareResetBase.IsSoftwareReset())
		{
			return true;
		}

		var sceneNo = GetCurrentScene();
		// During Gacha and SealedCardPackOpen, quitting is refused silently while the back key is
		// disabled.
		if(sceneNo == UIManager.ViewScene.Gacha || sceneNo == UIManager.ViewScene.SealedCardPackOpen)
		{
			if(!GameMgr.GetIns().GetInputMgr().isBackKeyEnable)
			{
				return false;
			}
		}

		// An open quit dialog refuses the request without making a second one.
		if(null != _quitDialog
		&& _quitDialog.gameObject.activeInHierarchy
		&& _quitDialog.isActiveAndEnabled)
		{
			return false;
		}

		var dialog = CreateDialogClose(true);
		var systemText = Data.SystemText;
		// When no dialog can be made, such as while memory is short, or system text is missing,
		// the quit goes ahead.
		if(null == dialog || null == systemText)
		{
			return true;
		}
		// During battle a pause and resume is queued on the battle's vfx manager so it runs in
		// order with the battle's effects.
		var mgr = BattleMgrBase.GetIns();
		if(mgr != null)
		{
			mgr.VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() =>
			{
				mgr.Pause();
				mgr.Resume();
			}));
		}
		
		_quitDialog = dialog;
		// Depth 7000 and sorting order 3 place it above the 3000 and 6000 dialogs made elsewhere
		// in this class.
		dialog.SetPanelDepth(7000);
		dialog.SetPanelSortingOrder(QUIT_DIALOG_SORTING_ORDER);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetTitleLabel(systemText.Get("Dia_close_001_Title"));
		dialog.SetText(systemText.Get("System_0036"), false);
		dialog.SetButtonText(systemText.Get("Dia_close_001_Button"));
		// Confirming ends the process right away; the shared lock object is closed first.
		dialog.onPushButton1 = () =>
		{
			_canQuit = true;
			// Webフックメソッドのマルチスレッド間排他用
			if(null != Cute.Toolbox.mute)
			{
				Cute.Toolbox.mute.Close();
				Cute.Toolbox.mute = null;
			}

			// 明示的に終了を選んだ場合
            // ※これ以降、Debug.LogやSystem.Log等は出力されませんので注意
            System.Diagnostics.Process.GetCurrentProcess().Kill();
		};
		// Closing the dialog in any way lets the next quit request show it again.
		dialog.OnClose = () =>
		{
			_quitDialog = null;
		};
		return false;
	}

	/// <summary>終了確認ダイアログを出しているかどうか</summary>
	public bool IsQuitDialog()
	{
		// Same test WantsToQuit uses to refuse a second request.
		return null!=_quitDialog
			&& _quitDialog.gameObject.activeInHierarchy
			&& _quitDialog.isActiveAndEnabled;
	}
	
	#region Url入りのダイアログ

	public static void ShowDialogUrl(string title, string url)
	{
		// Static helper: a confirm dialog whose button opens the URL through OpenUrl.
		var systemText = Data.SystemText;
		var dialog = GetInstance().CreateDialogClose();
		dialog.SetTitleLabel(title);
		dialog.SetText(systemText.Get("Common_0208"), false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(systemText.Get("Dia_Web_001_Button"));
		dialog.SetPanelDepth(3000);
		dialog.onPushButton1 = () => {
			GetInstance().OpenUrl(url);
		};
	}

	#endregion

	public bool IsAutoCacheClearAfter { get; set; }

	/// <summary>
	/// Keeps CreateAssetFileErrorDialog from building a second dialog while one is showing.
	/// </summary>
	private bool _isCreateAssetFileErrorDialog;

	public void CreateAssetFileErrorDialog()
	{
		// SetIsAssetErrorDialogUse(false) turns this off entirely.
		if (!_isAssetErrorDialogUse)
		{
			return;
		}
		// In a scene where the dialog may not appear, the error is remembered in PlayerPrefs so
		// ChangeViewScene_Main shows it on a later scene change.
		if (!IsAssetFileErrorDialogDispScene())
		{
			PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.ASSET_FILE_ERROR_LATE, true);
		}
		else
		{
			PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.ASSET_FILE_ERROR_LATE, false);

			// Nothing is shown when automatic cache clearing is already requested or the dialog is
			// already up.
			if(false == PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.AUTO_CACHE_CLEAR_FLAG))
			{
				if(false == _isCreateAssetFileErrorDialog)
				{
					if(null != GetInstance())
					{
						var systemText = Data.SystemText;
						if(systemText != null)
						{
							var dialog = GetInstance().CreateDialogClose(false);

							_isCreateAssetFileErrorDialog = true;
							dialog.SetSize(DialogBase.Size.M);
							dialog.SetTitleLabel(systemText.Get("Error_0001"));
							dialog.SetText(systemText.Get("System_0052"), false);
							dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
							dialog.SetButtonText(systemText.Get("Dia_Title_001_Button")
												,systemText.Get("System_0006"));
							dialog.SetPanelDepth(6000);
							dialog.CloseOnOff(false);
							dialog.SetBackViewToNotCloseDialog();

							// Confirming requests automatic cache clearing; closing the dialog in
							// any way then resets the game.
							dialog.onPushButton1 = () => {
								PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.AUTO_CACHE_CLEAR_FLAG, true);
							};

							dialog.OnCloseStart = () => {
								_isCreateAssetFileErrorDialog = false;
								SoftwareReset.exec();
							};
						}
					}
				}
			}
		}
	}

	public void SetIsAssetErrorDialogUse(bool inValue)
	{
		_isAssetErrorDialogUse = inValue;
	}

	private bool _isAssetErrorDialogUse = true;

	private bool IsAssetFileErrorDialogDispScene()
	{
		// No error dialog in None, Splash, Battle, Room or RankMatch; every other scene allows it.
		switch (nowScene)
		{
			case ViewScene.None:
			case ViewScene.Splash:
			case ViewScene.Battle:
			case ViewScene.Room:
			case ViewScene.RankMatch:
				return false;
			
			default:
				return true;
		}
	}

	/***************
	* 開いてるメニュー系を閉じる・メニューを開く( Escapeキー )
	***************/
	private void HandleEscapeDialog()
	{
		// True only when tutorial_step equals 100.
		bool isTutorialEnd = Data.Load != null
			&& Data.Load.data != null
			&& Data.Load.data.user_tutorial.tutorial_step == 100;
		// Escape does nothing in Battle, None, Splash, Title and LoginBonus, while any loading
		// overlay is open, or during a fade.
		if (Input.GetKeyDown(KeyCode.Escape)
				// タイトル、バトル中は動かない
			&& GetCurrentScene() != UIManager.ViewScene.Battle && GetCurrentScene() != UIManager.ViewScene.None && GetCurrentScene() != UIManager.ViewScene.Splash
						&& GetCurrentScene() != UIManager.ViewScene.Title
						&& GetCurrentScene() != UIManager.ViewScene.LoginBonus
			&& !isOpenLoading()	//ロード中のときに開かない
			&& !isFading())		//シーン移行中に開かない
		{
			if(isTutorialEnd && GameMgr.GetIns().GetInputMgr().isBackKeyEnable && false == GameMgr.GetIns().GetInputMgr().IsAnyMouse())
			{
				//開いているダイアログがない場合はエスケープメニューを開く
				if(!isOpenDialog())
				{
					DialogBase dialog = CreateDialogClose(true);
					dialog.SetButtonLayout( DialogBase.ButtonLayout.CloseBtn);
					GameObject obj = NGUITools.AddChild(dialog.gameObject, dialog.EscapeDialogPrefab);
					dialog.SetObj( obj );
					NguiObjs	nguiObjs = obj.GetComponent<NguiObjs>();

				    // The first button closes the menu and then opens the settings dialog from
				    // OnClose.
				    nguiObjs.buttons[0].onClick.Add(new EventDelegate(new EventDelegate.Callback(
				        () => {
							// ダイアログが閉じた時にSettingダイアログを表示する
							dialog.OnClose = () =>
							{
								createSetting(); 
							};
	
							dialog.Close();
							_keyOpenMenuDialog = null;
						}
				    )));

				    // The second button calls Application.Quit after closing, which goes through
				    // WantsToQuit and its confirmation dialog unless quitting was already chosen.
				    nguiObjs.buttons[1].onClick.Add(new EventDelegate(new EventDelegate.Callback(
				        () => {
				        	// ダイアログが閉じた時に終了処理をする
				        	dialog.OnClose = Application.Quit;

							dialog.Close();
							_keyOpenMenuDialog = null;
				        }
				    )));
				    
					Wizard.SystemText systemText = Data.SystemText;
					dialog.SetTitleLabel(systemText.Get("System_0037"));
					_keyOpenMenuDialog = dialog;
				}
				else if(_keyOpenMenuDialog != null)
				{
					_keyOpenMenuDialog.CloseWithoutSelect();
					_keyOpenMenuDialog = null;
				}
			}
		}
	}

	/// <summary>
	/// ドラムロール選択ダイアログを生成する
	/// </summary>
	public DialogBase CreateDrumrollDialogClose(List<string> textList, int defaultIndex, Action<int> selectCallback, Action createCallback = null)
	{
		// The drumroll is built with the given texts, starting index and callbacks inside a medium
		// OK dialog.
		DialogBase dialog = GetInstance().CreateDialogClose(false);
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		Wizard.DrumrollDialog drumroll = Instantiate(_dialogDrumrollOriginal);
		dialog.SetObj(drumroll.gameObject);
		drumroll.CreateDrumroll(textList, defaultIndex, selectCallback, createCallback);
		return dialog;
	}

	/// <summary>
	/// 言語切り替えダイアログを生成する
	/// </summary>
	public void CreateSwitchLanguageDialog(bool isForceConfirmDialog, Action decideCallback, Action decideCallbackWhenSameChoice = null)
	{
		// The language switch part receives its dialog and wires the buttons itself.
		SwitchLanguage switchLanguage = Instantiate(_switchLanguageOriginal);
		DialogBase dialog = CreateDialogClose();
		dialog.SetObj(switchLanguage.gameObject);
		switchLanguage.CreateSwitchLanguageDialog(dialog, isForceConfirmDialog, decideCallback, decideCallbackWhenSameChoice);
	}

	public Wizard.RewardBase GetRewardDialogPrefab()
	{
		return _rewardBase;
	}

	/*=====================================<UI用CHARALiMIT>=====================================*/
	public const int CHARALIMIT_INPUT_USERNAME = 24;
	/// <summary>
	/// The INPUT values are passed as charalimitinput and become each input's typing limit in
	/// CreateInputDialogClose.
	/// </summary>
	public const int CHARALIMIT_INPUT_DECKNAME = 30;
	public const int CHARALIMIT_INPUT_TRANSITIONCODE = 16;
	public const int CHARALIMIT_INPUT_ACCOUNT = 0;
	public const int CHARALIMIT_INPUT_DECKCODE = 16;

	/// <summary>
	/// The FIX values are passed as charalimitfix, the length text is cut to on submit or deselect;
	/// 0 turns cutting off. Example: a user name can be typed to 24 characters but is cut to 12.
	/// </summary>
	public const int CHARALIMIT_FIX_USERNAME = 12;
	public const int CHARALIMIT_FIX_DECKNAME = 24;
	public const int CHARALIMIT_FIX_TRANSITIONCODE = 16;
	public const int CHARALIMIT_FIX_ACCOUNT = 0;
	public const int CHARALIMIT_FIX_DECKCODE = 16;

	public const UIInput.KeyboardType KEYBOARD_USERNAME = UIInput.KeyboardType.Default;
	public const UIInput.KeyboardType KEYBOARD_DECKNAME = UIInput.KeyboardType.Default;
	/// <summary>
	/// Keyboard types given to CreateInputDialogClose for each input kind.
	/// </summary>
	public const UIInput.KeyboardType KEYBOARD_DECKCODE = UIInput.KeyboardType.EmailAddress;
	public const UIInput.KeyboardType KEYBOARD_TRANSITIONCODE = UIInput.KeyboardType.EmailAddress;
	public const UIInput.KeyboardType KEYBOARD_ACCOUNT = UIInput.KeyboardType.EmailAddress;

	/// <summary>
	/// 画面遷移のパラメータ
	/// </summary>
	public class ChangeViewSceneParam
	{
		/// <summary>
		/// The defaults describe a full change: 0.5 seconds wait, fade out, loading icon, all views
		/// turned off, current view destroyed and all dialogs cleared.
		/// </summary>
		public ChangeViewSceneParam()
		{
			OnChange = null;
			IsInactive_CurrentView = false;
			InactiveViewList = null;
			IsDestroy_CurrentView = true;
			IsSimpleChange = false;
			MyPageMenuIndex = 0;
			IsCutCardMotion = false;
			IsUpdateFooterMenuTexture = false;
			OnFinishChangeView = null;
			// Seconds between starting the change and swapping the views, passed to
			// Timer.DelayMethod.
			WaitTime = 0.5f;
			IsFadeout = true;
			IsShow_LoadingIcon = true;
			IsShow_CardIntroduction = false;
			IsInactive_AllView = true;
			IsDestroy_AllDialog = true;
		}

		public Action OnChange { get; set; }
		public float WaitTime { get; set; }
		public bool IsFadeout { get; set; }
		public bool IsInactive_AllView { get; set; }
		public bool IsInactive_CurrentView { get; set; }
		public List<UIManager.ViewScene> InactiveViewList { get; set; }
		public bool IsDestroy_CurrentView { get; set; }
		public bool IsDestroy_AllDialog { get; set; }
		public bool IsShow_LoadingIcon { get; set; }
		public bool IsShow_CardIntroduction { get; set; }
		/// <summary>
		/// True bypasses the fade, the wait, the lock counting and all of
		/// ChangeViewScene_OnFinishWait.
		/// </summary>
		public bool IsSimpleChange { get; set; }
		public int MyPageMenuIndex { get; set; }
		public bool IsCutCardMotion { get; set; }
		public bool IsUpdateFooterMenuTexture { get; set; }
		public Action<GameObject> BeforeOpening { get; set; }
		public Action OnFinishChangeView { get; set; }

		// 待ち時間・フェード・ローディング表示なしで遷移する
		public void NotWait()
		{
			// The views are still turned off and destroyed and the dialogs cleared, but at once
			// and without fade or icon.
			WaitTime = 0f;
			IsFadeout = false;
			IsShow_LoadingIcon = false;
		}
	}

	public enum AssetBundleNames
	{
		/// <summary>
		/// Member names are used as text in asset paths and bundle file names, so renaming a member
		/// changes which files are loaded. Max has no path.
		/// </summary>
		MypageComon,
		Battle,
		BattleLang,
		RoomMatch,
		AreaSelect,
		DeckEdit,
		Arena,
		Gacha,
		Profile,
		Ranking,
		Friend,
		CardFrame,
		CardFramePhantom,
		Max,
	}

	public enum ViewScene
	{
		/// <summary>
		/// Member names are used as the Resources prefab name "UI/&lt;name&gt;" by CreateView, so
		/// renaming a member needs the matching prefab renamed too.
		/// </summary>
		None,
		Splash,
		Title,
		MyPage,
		CommonBackGround,
		Battle,
		Room,
		RankMatch,
		ClassSelectionPage,
		StorySelectPage,
		AreaSelect,
		SubStory,
		Scenario,
		Prologue,
		Ending,
		DeckList,
		DeckCardEdit,
		CardAllList,
		CardDestruct,
		TwoPick,
		Sealed,
		SealedCardPackOpen,
		SealedDeckEdit,
		Convention,
		Colosseum,
		Gacha,
		BuildDeckPurchasePage,
		CardSleevePurchasePage,
		ClassSkinPurchasePage,
		Profile,
		Ranking,
		Mission,
		Mail,
		Tutorial1,
		Tutorial2,
		Tutorial3,
		StoryTutorialElf,
		StoryTutorialRoyal,
		StoryTutorialWitch,
		StoryTutorialDragon,
		StoryTutorialNecromancer,
		StoryTutorialVampire,
		StoryTutorialBishop,
		StoryTutorialNemesis,
		Guild,
		Friend,
		LoginBonus,
		LotteryPage,
		BeginnerMission,
		Max,
	}
}
