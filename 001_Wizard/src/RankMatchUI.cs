/*
 * Runs the matchmaking waiting screen. On open it picks a Matching implementation from the current
 * battle type and fills the class level, experience and title widgets. It also loads the
 * character, class-level icon and background textures as one asset group. When that group has
 * loaded and the view scene reports ready, StartMatching shows the matching loader and calls
 * FirstSetting on the chosen instance. Each onMove then polls that instance: once its matching
 * data is ready, the match label appears, the cancel button hides when the instance displays one,
 * and a battle loading overlay is created. For rank battles the screen also shows either the
 * promotion chart or the rank gauge.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankMatchUI : UIBase {

    [SerializeField]
    private UIButton CancelButton;
    /// <summary>対戦中テキスト</summary>
	[SerializeField]
	private UILabel MatchLabel;
    /// <summary>キャラクターテクスチャ</summary>
	[SerializeField]
	private UITexture CharacterTex;
    
    // JOB
    [SerializeField]
    private Wizard.ClassInfoParts _classInfoParts;
	
    [SerializeField]
    private UITexture RankIconTex;                  // アイコン
    [SerializeField]
    private UILabel LevelLabel;                     // レベル
    [SerializeField]
    private UILabel NextExpLabel;                   // 必要な経験値
    [SerializeField]
    private UIProgressBar ExpGage;                  // 経験値ゲージ
    
    // Rank
	[SerializeField]
	private UILabel TitleLabel;
    
    [SerializeField]
    private UISprite _formatIcon;
    [SerializeField]
    private UILabel _titleWithRankIcon;
    [SerializeField]
    private GameObject _titleRootWithoutRankIcon;
    [SerializeField]
    private GameObject _titleRootWithRankIcon;
    
    [SerializeField]
    private UILabel _titleFormat;
    [SerializeField]
    private RankMatchUI_RankGage rankGageObj;
    [SerializeField]
    private RankMatchUI_RankUp rankUpObj;
    [SerializeField]
    private UILabel rankUpInfo;
    
    [SerializeField]
    private UILabel _formatLabel;
    [SerializeField]
    private UILabel _formatLabelForRankUp;
    [SerializeField]
    private UITexture _arcaneBG;
    
    // TEXT
    [SerializeField]
    private UILabel[] Labels;


	/// <summary>
	/// Battle loading overlay, assigned only in onMove; the null check there means it is created on
	/// the first ready pass and not again.
	/// </summary>
	private LoadingInScene	m_loading;
	/// <summary>
	/// Chosen in onOpen from the battle type. It stays null for PRACTICE and any type the switch
	/// does not list, and onMove then skips all of its work.
	/// </summary>
	private Matching		_matchingInstance;
	
	/// <summary>
	/// Asset paths requested in onOpen; onClose passes this same list to RemoveAssetGroup to
	/// release the loaded group.
	/// </summary>
	List<string> m_LoadList = new List<string>();


	/// <summary>
	/// First Start
	/// </summary>
	public override void onFirstStart() {
		base.onFirstStart();

		var textSource = Wizard.Data.SystemText;
		
        var str = new string[] { "Common_0005", "Battle_0205" };
        // Keys pair with Labels by index, and Mathf.Min stops at the shorter array: with three
        // labels only the first two get text, and with one label only Common_0005 is used.
        for(var i=0; i<Mathf.Min(Labels.Length, str.Length); ++i) {
            Labels[i].text = textSource.Get(str[i]);
        }
        
        foreach(var formatLabel in new UILabel[] { _titleFormat, _formatLabel, _formatLabelForRankUp }) {
            // Only Rotation and Unlimited assign text; any other format leaves all three labels
            // unchanged.
            switch(Wizard.Data.CurrentFormat) {
            case Wizard.Format.Rotation: formatLabel.text = textSource.Get("Common_0154"); break;
            case Wizard.Format.Unlimited: formatLabel.text = textSource.Get("Common_0155"); break;
            }
        }
        
		// 共通ボタン非表示
        UIManager.GetInstance().ShowFooterMenu(false);

        // Format
        _formatIcon.spriteName =  (Wizard.Format.Rotation == Wizard.Data.CurrentFormat) ? "icon_rotation_s" : "icon_unlimited_s";
	}


	/// <summary>
	/// 遷移後のアップデート
	/// </summary>
	public override void onMove() {
		base.onMove();
		
		if (_matchingInstance != null) {
			
			// Read once per pass so that the cancel button, match label and loading overlay all
			// act on the same value.
			bool	MatchingDataReady = _matchingInstance.GetMatchingDataReady();
			
			// キャンセルボタン消去を設定された場合は、消す
			// Matchingデータの取得後は、ボタンを消す（キャンセルさせない）
			if( _matchingInstance.isDisplayCancelButton ) {
				// When isDisplayCancelButton is false the button is not touched here; onOpen has
				// already hidden it.
				CancelButton.gameObject.SetActive( !MatchingDataReady );
			}
			
			MatchLabel.gameObject.SetActive( MatchingDataReady );
			
			// Creating the overlay only while m_loading is null keeps later passes from stacking
			// further overlays.
			if (MatchingDataReady && !(m_loading != null))	{
				m_loading = UIManager.GetInstance().createInSceneLoadingBattle(false);
			}
		}
		
	}



	/// <summary>
	/// The Matching instance is chosen before the asset load starts, because the load callback's
	/// StartMatching and the cancel handler both call into it.
	/// </summary>
	protected override void onOpen() {
	    // Rank
	    if (GameMgr.GetIns().GetDataMgr().IsFormatEnableBattleType())
	    {
	        // rank_info_list is indexed by rank minus one, so rank 1 reads element 0; that entry
	        // supplies the match count and required wins placed in rankUpInfo.
	        var rankInfoList = Wizard.Data.Load.data.rank_info_list;
	        var rankInfo = rankInfoList[Wizard.PlayerStaticData.UserRankCurrentFormat()-1];
	        rankUpInfo.text = Wizard.Data.SystemText.Get("Battle_0415", new string[] {
	            string.Empty + rankInfo.match_count,
	            string.Empty + rankInfo.necessary_win,
	        });
	    }
	    
		// Shown here, then set again after the cancel handler is wired, once the Matching instance
		// is known.
		CancelButton.gameObject.SetActive( true );
		
		MatchLabel.gameObject.SetActive(false);

		// Class, deck and default-deck flag are captured now and handed to StartMatching from the
		// load callback.
		var NowClassId = GameMgr.GetIns().GetDataMgr().GetPlayerClassId();
		var Seldeckid = GameMgr.GetIns().GetDataMgr().GetSelectDeckId();
		var DefDeck = GameMgr.GetIns().GetDataMgr().GetSelectDefDeck();
		var battleType = GameMgr.GetIns().GetDataMgr().m_BattleType;

		// PRACTICE and any unlisted type leave _matchingInstance null, and the SetActive call
		// below then hides the cancel button.
		switch(battleType)	{
			case DataMgr.BattleType.FREEBATTLE:
				_matchingInstance = new Matching_Free();	// フリー
				break;
				
			case DataMgr.BattleType.RANKBATTLE:
				_matchingInstance = new Matching_RankMatch();	// ランクマッチ
				break;

			case DataMgr.BattleType.COLOSSEUM_NORMAL:
			case DataMgr.BattleType.COLOSSEUM_TWOPICK:
			case DataMgr.BattleType.COLOSSEUM_HOF:
			case DataMgr.BattleType.COLOSSEUM_WIND_FALL:
				_matchingInstance = new Matching_Colosseum();	// コロシアム
				break;

			case DataMgr.BattleType.PRACTICE:
				// 練習
				break;
                
            case DataMgr.BattleType.TWO_PICK:
                _matchingInstance = new Matching_TwoPick();
                break;

            case DataMgr.BattleType.SEALED:
                _matchingInstance = new Wizard.Matching_Sealed();
                break;
		}

		base.onOpen();

        _classInfoParts.InitByCharaPrm(GameMgr.GetIns().GetDataMgr().GetPlayerCharaData());
        
		int SkinId = GameMgr.GetIns().GetDataMgr().GetPlayerSkinId();
		var resMgr = Cute.Toolbox.ResourcesManager;
		// ToString("00") pads ids to two digits, so skin 7 becomes "07" in the asset path.
		m_LoadList.Add(resMgr.GetAssetTypePath(SkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase));
        m_LoadList.Add(resMgr.GetAssetTypePath(GameMgr.GetIns().GetDataMgr().GetPlayerClassId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaIconLevel));
	    m_LoadList.Add(resMgr.GetAssetTypePath("arcane_01", Cute.ResourcesManager.AssetLoadPathType.Background));
		
		// After all three paths in the group load, the callback reads each texture by path, then
		// waits for OnReadyViewScene before matching starts.
		StartCoroutine(resMgr.LoadAssetGroupAsync(m_LoadList, () => {
            var tex = resMgr.LoadObject(resMgr.GetAssetTypePath(SkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true) as Texture2D;
			CharacterTex.mainTexture = tex;
            
            RankIconTex.mainTexture = resMgr.LoadObject(resMgr.GetAssetTypePath(GameMgr.GetIns().GetDataMgr().GetPlayerClassId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaIconLevel, true), true) as Texture2D;
	        _arcaneBG.mainTexture = resMgr.LoadObject(resMgr.GetAssetTypePath("arcane_01", Cute.ResourcesManager.AssetLoadPathType.Background, true), true) as Texture2D;
			
			// Turning the object off and on runs its disable and enable handlers after the new
			// texture is set.
			CharacterTex.gameObject.SetActive(false);
			CharacterTex.gameObject.SetActive(true);
			
			UIManager.GetInstance().OnReadyViewScene(true, () =>{
				StartMatching(NowClassId, Seldeckid, DefDeck);
			});
		}, true));

		// Clearing first keeps repeated opens from stacking several cancel handlers on the same
		// button.
		CancelButton.onClick.Clear();
		CancelButton.onClick.Add(new EventDelegate(() => {
			// SE再生
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
			_matchingInstance.QuitMatching(true);
		}));
		// Visible only when a Matching instance exists and its isDisplayCancelButton is true.
		CancelButton.gameObject.SetActive(_matchingInstance != null && _matchingInstance.isDisplayCancelButton);

        // 経験値表示
        UIManager.CharaExps charaExps = UIManager.GetInstance().GetClassCharaExps(NowClassId);
        NextExpLabel.text = charaExps.ExpRequiredInLvUp.ToString();         // 必要な経験値
        LevelLabel.text = charaExps.ClassLv.ToString();                     // レベル
        ExpGage.value = charaExps.ExpRatioInCurrentLv;                      // 経験値ゲージ

	    // Initialize
        rankGageObj.gameObject.SetActive(false);
        // Both rank panels start hidden, and only the RANKBATTLE case below turns one of them on.
        rankUpObj.gameObject.SetActive(false);
        
        var textSource = Wizard.Data.SystemText;
        // Stays true for FREEBATTLE, RANKBATTLE, COLOSSEUM_NORMAL and unlisted types such as
        // PRACTICE, which use the title root with the rank icon; the other listed types clear it
        // and use the plain title root.
        var isTitleWithRankIcon = true;
        switch(GameMgr.GetIns().GetDataMgr().m_BattleType) {
        case DataMgr.BattleType.FREEBATTLE:
            TitleLabel.text = textSource.Get((Wizard.Format.Rotation==Wizard.Data.CurrentFormat) ? "BattleLog_0128" : "BattleLog_0129");
            _titleWithRankIcon.text = textSource.Get("MyPage_0010");
            break;
        case DataMgr.BattleType.RANKBATTLE:
            TitleLabel.text = textSource.Get((Wizard.Format.Rotation==Wizard.Data.CurrentFormat) ? "BattleLog_0130" : "BattleLog_0131");
            _titleWithRankIcon.text = textSource.Get("MyPage_0011");
            
            // While a promotion is in progress, the match chart takes the place of the rank gauge.
            if(Wizard.PlayerStaticData.UserPromotionFlag) {
                rankUpObj.gameObject.SetActive(true);
                rankUpObj.UpdateStatusWithLoad();
            } else {
                rankGageObj.gameObject.SetActive(true);
                rankGageObj.UpdateStatusWithLoad();
            }
            break;
        case DataMgr.BattleType.COLOSSEUM_HOF:
            TitleLabel.text = textSource.Get("Colosseum_0001");
            isTitleWithRankIcon = false;
            break;
        case DataMgr.BattleType.COLOSSEUM_NORMAL:
            _titleWithRankIcon.text = textSource.Get("Colosseum_0001");
            break;
        case DataMgr.BattleType.COLOSSEUM_TWOPICK:
            TitleLabel.text = textSource.Get("Colosseum_0001") + " " + textSource.Get("Colosseum_0105");
            isTitleWithRankIcon = false;
            break;
        case DataMgr.BattleType.COLOSSEUM_WIND_FALL:
            TitleLabel.text = textSource.Get("Colosseum_0118");
            isTitleWithRankIcon = false;
            break;
        case DataMgr.BattleType.TWO_PICK:
            TitleLabel.text = textSource.Get("Battle_0004");
            isTitleWithRankIcon = false;
            break;
        case DataMgr.BattleType.SEALED:
            TitleLabel.text = textSource.Get("BattleName_Sealed");
            isTitleWithRankIcon = false;
            break;
        }
        _titleRootWithoutRankIcon.gameObject.SetActive(!isTitleWithRankIcon);
        _titleRootWithRankIcon.gameObject.SetActive(isTitleWithRankIcon);
        
    }

	protected override void onClose()
	{
		// Releases the asset group whose paths onOpen collected.
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup(m_LoadList);
	}

	/// <summary>
	/// Shows the matching loader and closes the in-scene loader before handing the class, deck and
	/// default-deck flag to the Matching instance.
	/// </summary>
	void StartMatching(int NowClassId, int Seldeckid, bool DefDeck) {
		UIManager.GetInstance().createInSceneLoadingMatching(true,true);
		UIManager.GetInstance().closeInSceneLoading(true);

		_matchingInstance.FirstSetting(NowClassId, Seldeckid,DefDeck,false);	
	}
}
