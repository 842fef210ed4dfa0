/*
 * Holds the game's single shared manager and its sub-managers, screen tasks, network user data and
 * current battle manager. CreateIns must run first, because CreateMgrIns builds the sub-managers
 * and then calls GameObjMgr.CreateUIContainer, which reaches them back through GetIns. The battle
 * flags IsNetworkBattle, IsWatchBattle and IsReplayBattle are set by callers. CreateBattleMgr then
 * reads them to pick a battle manager class. DestroyBattleManagements clears the manager and the
 * flags so the next battle can choose again. Update must be called each frame by its owner, since
 * this class is not a MonoBehaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using Wizard;
using mixpanel;
using Wizard.BattleMgr;
using Wizard.Battle.Recovery;

/// ゲームマネージャ
public class GameMgr
{
	/// <summary>
	/// Set by CreateIns and cleared by Destroy; GetIns returns null outside that span.
	/// </summary>
	private static GameMgr _instance;

	private SoundMgr _soundMgr;
	private DataMgr _dataMgr;
	private GameObjMgr _gameObjMgr;
	private PrefabMgr _prefabMgr;
	private InputMgr _inputMgr;
	private EffectMgr _effectMgr;
	private MyPageTask _myPageTask;
	private MailTopTask _mailTopTask;
	private DeckUpdateTask _deckUpdateTask;
	private CardDestructTask _cardDestructTask;
	private CardCreateTask _cardCreateTask;
	private DeckInfoTask _deckInfoTask;
	private MissionInfoTask _missionInfoTask;
	private int _viewerId;
	public GameObject m_GameManagerObj;
	public bool IsNetworkBattle;
	public bool IsWatchBattle;
	public bool IsReplayBattle;
	public bool IsAdmin;
	public bool HasAuthAdmin;         //管理権限を所有(観戦者のみ)
	public bool IsWatchHandInvisible; //観戦者の手札を非表示
    /// <summary>
    /// True only while watching with either admin flag; for example, watching with HasAuthAdmin set
    /// but IsAdmin false still gives true.
    /// </summary>
    public bool IsAdminWatch {
		get {
			return IsWatchBattle && (IsAdmin || HasAuthAdmin);
		}
	}
	
	private NetworkUserInfoData _networkUserInfoData;
	public System.DateTime AnnounceTime = new System.DateTime();

	public RankWinnerReward _rankWinnerReward = null;

	private BattleMgrBase _battleMgr;

    /// <summary>
    /// Close to 16:9 until CreateMgrIns replaces it with the real screen ratio.
    /// </summary>
    public float ScreenAspect = 1.777f;
	
	private BattleControl _battleCtrl;

	private ShaderLevelMgr _shaderLevelMgr;


	/// <summary>
	/// Private, so instances come only from CreateIns.
	/// </summary>
	private GameMgr() 
	{
	    
	}
	
	~GameMgr()
	{
	    
	}
	
	// インスタンス生成
	public static void CreateIns()
	{	
		// Replaces any earlier instance and publishes the same object through
		// ToolboxGame.GameManager; Destroy clears only _instance.
		_instance = new GameMgr();
	    ToolboxGame.GameManager = _instance;
	}
	
	public static void Destroy()
	{
		_instance = null;
	}

	public void CreateMgrIns(GameObject gameobj)
	{
		m_GameManagerObj = gameobj;
        _gameObjMgr = new GameObjMgr(gameobj);
        _prefabMgr = new PrefabMgr();
        _dataMgr = new DataMgr();
        _soundMgr = new SoundMgr();
        _inputMgr = new InputMgr();
        _effectMgr = new EffectMgr();
		_myPageTask = new MyPageTask();
		_mailTopTask = new MailTopTask();
		_deckUpdateTask = new DeckUpdateTask();
		_cardDestructTask = new CardDestructTask();
		_cardCreateTask = new CardCreateTask();
		_deckInfoTask = new DeckInfoTask();
		_missionInfoTask = new MissionInfoTask();

		_networkUserInfoData = new NetworkUserInfoData();
		
		// Must come after the prefab manager and m_GameManagerObj are set, since CreateUIContainer
		// loads prefabs and parents containers through GetIns.
		_gameObjMgr.CreateUIContainer();
		InitTouchEffect();

		// The float casts avoid integer division: 1920x1080 gives about 1.777 rather than 1.
		ChangeAspectRatio((float)Screen.width / (float)Screen.height);
	}
  
    public void ChangeAspectRatio(float newAspectRatio)
    {
        ScreenAspect = newAspectRatio;
    }

    public void BuildDeckData(){
        _dataMgr.Load();
    }
    
	/// <summary>
	/// Drops the reference and the battle's kind, so CreateBattleMgr builds a fresh manager of the next battle's kind.
	/// </summary>
	public void DestroyBattleManagements()
	{
		_battleMgr = null;
		IsNetworkBattle = IsWatchBattle = IsReplayBattle = false;
	}

	public void InitTouchEffect()
	{
		_effectMgr.InitTouchEffect();
	}
	public void Init()
	{
		_effectMgr.InitCommonEffect("Json/EffectData", false);
	}

    /// <summary>
    /// Input is polled before effects advance, once per call.
    /// </summary>
    public void Update()
    {
        _inputMgr.Update();
        _effectMgr.Update(); 
    }

	public void CreateBattleMgr()
	{
		// Admin and hidden-hand settings survive only for a live watch, meaning watch without
		// replay. The reset runs even when a manager already exists.
		if (!IsWatchBattle || IsReplayBattle) {
			IsAdmin              = false;
			IsWatchHandInvisible = false;
			HasAuthAdmin         = false;
		}
		// An existing manager is kept even if the flags changed; call DestroyBattleManagements
		// first to switch kinds.
		if (_battleMgr != null)
			return;

		// Replay is tested before watch, so with both flags set the replay manager is built. Only
		// the standard network battle gets a real recovery record manager. Outside network
		// battles, the watch and replay flags are ignored and a single-player manager with
		// single-battle recovery is built.
		if (IsNetworkBattle)
		{
			if (IsReplayBattle)
				_battleMgr = new NetworkReplayBattleMgr(new NetworkBattleMgrContentsCreator(new NullRecoveryRecordManager()));
			else if (IsWatchBattle)
				_battleMgr = new NetworkWatchBattleMgr(new NetworkBattleMgrContentsCreator(new NullRecoveryRecordManager()));
			else
				_battleMgr = new NetworkStandardBattleMgr(new NetworkBattleMgrContentsCreator(new NetworkBattleRecoveryRecordManager()));
		}
		else
		{
			_battleMgr = new SingleBattleMgr(new StandardBattleMgrContentsCreator(new SingleBattleRecoveryRecordManager()));
		}
	}

    public void CreateDebugBattleMgr()
    {
        // Replaces any current manager unconditionally and passes no recovery record manager.
        _battleMgr = new SingleBattleMgr(new StandardBattleMgrContentsCreator(null));
    }

	public void SetBattleMgr(BattleMgrBase battleMgr)
	{
		_battleMgr = battleMgr;
	}

	// プロパティ
    public void SetViewerID(int viewerid)
	{
		_viewerId = viewerid;
	}
    public int GetViewerID()
    {
        return _viewerId;
    }
    
	public MailTopTask GetMailTopTask()
	{
		return _mailTopTask;
	}
	public MyPageTask GetMyPageTask()
	{
		return _myPageTask;
	}
    public DeckUpdateTask GetDeckUpdateTask()
    {
        return _deckUpdateTask;
    }
    public CardDestructTask GetCardDestructTask()
    {
        return _cardDestructTask;
    }
    public CardCreateTask GetCardCreateTask()
    {
        return _cardCreateTask;
    }
    
    public DeckInfoTask GetDeckInfoTask()
    {
        return _deckInfoTask;
    }
    
    public MissionInfoTask GetMissionInfoTask()
   	{
        return _missionInfoTask;
   	}

	// プロパティ
    public static GameMgr GetIns()
    {
        return _instance;
    }
    public SoundMgr GetSoundMgr()
    {
        return _soundMgr;
    }
    public DataMgr GetDataMgr()
    {
        return _dataMgr;
    }
    public GameObjMgr GetGameObjMgr()
    {
        return _gameObjMgr;
    }
    public PrefabMgr GetPrefabMgr()
    {
        return _prefabMgr;
    }
    public InputMgr GetInputMgr()
    {
        return _inputMgr;
    }
    public EffectMgr GetEffectMgr()
    {
        return _effectMgr;
    }
	public BattleControl GetBattleCtrl()
	{
		return _battleCtrl;
	}
	public void SetBattleCtrl(BattleControl battleCtrl)
	{
		_battleCtrl = battleCtrl;
	}
	public ShaderLevelMgr GetShaderLevelMgr()
	{
		// Looks the object up by name on every call and overwrites the cached field. If no object
		// has that name, Find yields null and GetComponent throws.
		_shaderLevelMgr = GameObject.Find("_ShaderLevelMgr").GetComponent<ShaderLevelMgr>();
		return _shaderLevelMgr;
	}
	public void SettingOpponentInfo( Dictionary<string, object> info, bool isWatchReplayRecovery = false)
	{
		// These Setting methods only forward to the current NetworkUserInfoData;
		// SetNetworkUserInfoData swaps the object they write into.
		_networkUserInfoData.SetOpponentInfo( info, isWatchReplayRecovery );
	}

	public void SettingBattleStartOpponentInfo( Dictionary<string, object> info )
	{
		_networkUserInfoData.SetOpponentNetworkInfo( info );
	}

	public void InitializeSelfInfo()
	{
		_networkUserInfoData.InitializeSelfInfo();
	}
	
	public void SettingSelfInfo( Dictionary<string, object> info, bool isWatchReplayRecovery = false )
	{
		_networkUserInfoData.SetSelfInfo( info, isWatchReplayRecovery );
	}

	public void SettingBattleStartSelfInfo( Dictionary<string, object> info )
	{
		_networkUserInfoData.SetNetworkSelfInfo( info );
	}

    public void SettingSelfDeck(List<object> info)
    {
        _networkUserInfoData.SetSelfDeck(info);
    }

    public void SetNetworkUserInfoData( NetworkUserInfoData infoData )
    {
        _networkUserInfoData = infoData;
    }
    
    public NetworkUserInfoData GetNetworkUserInfoData()
    {
        return _networkUserInfoData;
    }

	public bool IsUseUnapprovedList(bool isPlayer)
	{
		// A live network battle gives true for the opponent and false for the player. A live watch
		// gives true for both sides. A watched replay gives true only for the opponent. A
		// non-network battle, or a replay that is not watched, gives false.
		return (!IsReplayBattle || isPlayer == false) && (IsWatchBattle || (isPlayer == false && IsNetworkBattle));
	}
}
