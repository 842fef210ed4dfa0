/*
 * Builds and drives the title screen: it shows the version and masked viewer ID, instantiates
 * either the special or the normal title prefab, and can run a language-specific guideline fade
 * before the title BGM starts. Button clicks are ignored while GameSetup is running or an
 * automatic cache clear is in progress. The start button chains certification, a statement step,
 * an optional account-link prompt and a region update before GameSetup.StartSetup runs. ClearCache
 * deletes local caches, then rebuilds GameSetup; when started from the auto-clear flag it presses
 * start by itself. Static flags let other code request the special title or BGM for the next title
 * display only.
 */
using System.Collections;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Battle.Recovery;
using Wizard.Title;
using Wizard.Scripts.UI.Maintenance;

public class TitleUI : UIBase
{
    [SerializeField]
    private GameObject BtnTouchStart = null;
    [SerializeField]
    private UILabel VersionIDLabel = null;
    [SerializeField]
    private UILabel UserIDLabel = null;
    [SerializeField]
    private UIButton ButtonMenu = null;
    [SerializeField]
    private UILabel ButtonMenuLabel = null;
    [SerializeField]
    private GameObject ButtonMenuObject = null;
    [SerializeField]
    private UIButton ButtonTransfer = null;
    [SerializeField]
    private UILabel ButtonTransferLabel = null;
    [SerializeField]
    private NguiObjs LoginInput = null;
    [SerializeField]
    private GameObject _korGuidelineRoot;
    [SerializeField]
    private UIPanel _korGuidelineDisplayRootPanel;
    [SerializeField]
    private UISprite _korGuidelineBG;
    [SerializeField]
    private GameObject _jpnGuidelineRoot;
    [SerializeField]
    private UIPanel _jpnGuidelineDisplayRootPanel;
    [SerializeField]
    private UISprite _jpnGuidelineBG;
    /// <summary>
    /// When _jpnGuidelineIncludeFadeInOut is set, this is the whole guideline duration including
    /// fades; otherwise it is only the hold time between fade-in and fade-out.
    /// </summary>
    [SerializeField]
    private float _jpnGuidelineDisplayTime;
    [SerializeField]
    private bool _jpnGuidelineIncludeFadeInOut;
    [SerializeField]
    private GameObject _parentTitleView;
    /// <summary>
    /// Last dialog this screen opened; ClearCache closes it if one is still referenced.
    /// </summary>
    private DialogBase dia = null;
    private GameSetup _gameSetup;
    /// <summary>
    /// True from the auto cache clear in onFirstStart until StartCleanCache finishes; while set,
    /// IsEnableClickButton rejects every button.
    /// </summary>
    private bool _isAutoCacheExecution;

    /// <summary>
    /// One-shot requests: set by ChangeToSpecialTitle and ChangeToSpecialTitleBgm, and cleared as
    /// soon as they are used, so the special version appears once per request.
    /// </summary>
    private static bool _isSpecialTitle = false;
    private static bool _isSpecialTitleBgm = false;
    /// <summary>
    /// Written by Update each frame and read through the static GetStartTimeOfFrame; it is 0 until
    /// the first Update runs.
    /// </summary>
    private static float _startTimeOfFrame = 0.0f;

    /// <summary>
    /// Handle of the running guideline coroutine, so that a tap on the background can stop it and
    /// skip straight to the fade-out.
    /// </summary>
    private Coroutine _fadeInCoroutine;
    private bool _isSteamKor = false;


    /// <summary>
    /// Timing settings for one guideline display; all times are in seconds.
    /// </summary>
    private class GuidelineParam
    {
        public float DisplayTime { get; private set; }
        public bool IncludeFadeInOut { get; private set; }
        public bool EnableTouch { get; private set; }
        public float FadeInTime { get; private set; }
        public float PanelFadeOutTime { get; private set; }
        public float BgFadeOutTime { get; private set; }
   
        public GuidelineParam(float displayTime, bool includeFadeInOut, bool enableTouch, float fadeInTime, float panelFadeOutTime, float bgFadeOutTime)
        {
            DisplayTime = displayTime;
            IncludeFadeInOut = includeFadeInOut;
            EnableTouch = enableTouch;
            FadeInTime = fadeInTime;
            PanelFadeOutTime = panelFadeOutTime;
            BgFadeOutTime = bgFadeOutTime;
        }
    }



    public override void onFirstStart()
    {
        string langType = Cute.CustomPreference.GetTextLanguage();
        // Only the Korean text language turns this on, and it later selects the Korean guideline
        // in DisplayGuideline.
        if (langType == Global.LANG_TYPE.Kor.ToString())
        {
            _isSteamKor = true;
        }
        else
        {
            _isSteamKor = false;
        }

        string textLanguage = Cute.Toolbox.DeviceManager.GetAppVersionName();
        VideoHostingUtil.AutoPausePublishing(true);
        VideoHostingUtil.AutoStopRecording(true);

        Cute.Toolbox.SceneManager.SceneChangeParameter.KeepAssets = false;

        // The value from GetAppVersionName goes into the label, despite the variable's name.
        VersionIDLabel.text = "Ver." + textLanguage;

        if (Cute.Certification.ViewerId > 0)
        {
            // The {0:#,0} format inserts group separators, which are then turned into spaces; with
            // a comma separator, viewer 1234567 becomes "ID: 1,234,567" and then "ID: 1 234 567"
            // before masking.
            UserIDLabel.text = VideoHostingUtil.GetUserIDHidden(string.Format("ID: {0:#,0}", Cute.Certification.ViewerId).Replace(",", " "));
        }
        else
        {

            // Without a viewer ID, any saved battle recovery file is deleted.
            RecoveryRecordManagerBase.DeleteRecoveryFile();

            UserIDLabel.text = string.Empty;
        }
        SystemText st = Data.SystemText;
        ButtonMenuLabel.text = st.Get("Title_0006");
        ButtonTransferLabel.text = st.Get("Account_0001");
        base.onFirstStart();

        // シーンに依存する表示の設定. シーンと独立した表示は暗転開始までに完了している.
        SetChangeableTitleUI();

        GameMgr.GetIns().GetGameObjMgr().GetUIContainer().SetActive(false);

        Cute.Toolbox.AssetManager.AddNoUnloadAssetGroupName("card_foil");

        // GameSetup must exist before the listeners below are wired, because every click handler
        // goes through IsEnableClickButton, which reads _gameSetup.IsRunning.
        _gameSetup = new GameSetup(this);

        UIEventListener.Get(this.BtnTouchStart.gameObject).onClick = this.OnClickStartButton;
        UIEventListener.Get(this.ButtonMenu.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickMenuButton);
        UIEventListener.Get(this.ButtonTransfer.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickTransferButton);


        // When a guideline is shown, the BGM is started by EndGuideline after the panel fades out
        // instead of here.
        if (DisplayGuideline() == false)
        {
            PlayChangeableTitleBGM();
        }


        UIManager.GetInstance().CreatFadeOpen(null);

        if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.AUTO_CACHE_CLEAR_FLAG))
        {
            // The flag is cleared before the clear runs, so a set flag triggers only one automatic
            // clear.
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.AUTO_CACHE_CLEAR_FLAG, false);

            // 複数回実行は考慮しない。クラッシュ回避のため暗転後に実行
            _isAutoCacheExecution = true;
            ClearCache();
        }
    }

    private void PlayChangeableTitleBGM()
    {
        if (_isSpecialTitleBgm)
        {
            GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.TITLE_SPECIAL);
            _isSpecialTitleBgm = false;
        }
        else
        {
            GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.TITLE);
        }
    }

    /// <summary>
    /// Adds the chosen title prefab under _parentTitleView and calls Init on its
    /// ChangeableTitleUIParts, if the prefab has one.
    /// </summary>
    private void SetChangeableTitleUI()
    {
        ChangeableTitleUIParts setUI = null;
        if (_isSpecialTitle)
        {
            // デバッガーからプレハブを動的に変えられない為
            // ハードコーディング確定
            GameObject title = NGUITools.AddChild(_parentTitleView, Resources.Load("Title/SpecialTitle/SpecialTitle") as GameObject);
            setUI = title.GetComponent<ChangeableTitleUIParts>();
            _isSpecialTitle = false;
        }
        else
        {
            GameObject title = NGUITools.AddChild(_parentTitleView, Resources.Load("Title/NormalTitle/NormalTitle") as GameObject);
            setUI = title.GetComponent<ChangeableTitleUIParts>();
        }

        if (setUI != null)
        {
            setUI.Init();
        }
    }

    /// <summary>
    /// The Japanese and Korean checks are independent; each hides its own root when it does not
    /// apply, and the result is true if either guideline started.
    /// </summary>
    private bool DisplayGuideline()
    {
        bool isDisplayed = false;

        // OR conditions
        if (CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Jpn.ToString())
        {
            var param = new GuidelineParam(_jpnGuidelineDisplayTime, _jpnGuidelineIncludeFadeInOut, enableTouch: true, fadeInTime: 0.5f, panelFadeOutTime: 0.5f, bgFadeOutTime: 0.5f);
            _fadeInCoroutine = StartCoroutine(GuidelineFadeCoroutine(_jpnGuidelineRoot, _jpnGuidelineDisplayRootPanel, _jpnGuidelineBG, param));
            isDisplayed = true;
        }
        else
        {
            _jpnGuidelineRoot.SetActive(false);
        }

        // OR conditions
        if (_isSteamKor)
        {
            // The Korean guideline uses fixed timings and cannot be skipped by a tap; with
            // IncludeFadeInOut false it fades in 0.3s, holds 3.0s, then fades panel and background
            // 0.3s each, 3.9s in total.
            var param = new GuidelineParam(3.0f, false, enableTouch: false, fadeInTime: 0.3f, panelFadeOutTime: 0.3f, bgFadeOutTime: 0.3f);
            _fadeInCoroutine = StartCoroutine(GuidelineFadeCoroutine(_korGuidelineRoot, _korGuidelineDisplayRootPanel, _korGuidelineBG, param));
            isDisplayed = true;
        }
        else
        {
            _korGuidelineRoot.SetActive(false);
        }

        return isDisplayed;
    }

    /// <summary>
    /// Fades the panel in, holds it, then hands over to EndGuideline; when touch is enabled, a tap
    /// on the background starts SkipGuidelineEvent instead.
    /// </summary>
    private IEnumerator GuidelineFadeCoroutine(GameObject guidelineRoot, UIPanel guidelineRootPanel, UISprite bg, GuidelineParam param)
    {
        guidelineRoot.SetActive(true);
        guidelineRootPanel.alpha = 0.0f;
        TweenAlpha.Begin(guidelineRootPanel.gameObject, param.FadeInTime, 1f);

        if (param.EnableTouch)
        {
            UIEventListener.Get(bg.gameObject).onClick += (g) =>
            {
                SkipGuidelineEvent(g, guidelineRoot, guidelineRootPanel, bg, param, _fadeInCoroutine);
            };
        }
        // time 1 -> 2
        yield return new WaitForSeconds(param.FadeInTime);

        // time 2->3
        float time = 0f;
        var waitFadeTime = param.DisplayTime;
        if (param.IncludeFadeInOut)
        {
            // The hold is shortened so the whole run fits DisplayTime: with DisplayTime 5 and all
            // fades 0.5, the wait is 3.5 and 0.5 + 3.5 + 0.5 + 0.5 = 5. If the difference is
            // negative, the loop below exits on its first frame.
            waitFadeTime = param.DisplayTime - param.FadeInTime - param.PanelFadeOutTime - param.BgFadeOutTime;
        }
        while (true)
        {
            time += Time.deltaTime;
            if (waitFadeTime < time)
            {
                break;
            }

            yield return null;
        }

        // start end to guideline
        StartCoroutine(EndGuideline(guidelineRoot, guidelineRootPanel, bg, param));
    }

    /// <summary>
    /// Stops the fade-in/hold coroutine so it cannot start a second EndGuideline, then starts the
    /// fade-out at once.
    /// </summary>
    private void SkipGuidelineEvent(GameObject g, GameObject guidelineRoot, UIPanel guidelineRootPanel, UISprite bg, GuidelineParam param, Coroutine fadeInCoroutine)
    {
        StopCoroutine(fadeInCoroutine);
        StartCoroutine(EndGuideline(guidelineRoot, guidelineRootPanel, bg, param));
    }

    private IEnumerator EndGuideline(GameObject guidelineRoot, UIPanel guidelineRootPanel, UISprite bg, GuidelineParam param)
    {
        if (param.EnableTouch)
        {
            // Clearing the tap handler at the start of the fade-out stops further taps from
            // starting another EndGuideline.
            UIEventListener.Get(bg.gameObject).onClick = null;
        }

        TweenAlpha.Begin(guidelineRootPanel.gameObject, param.PanelFadeOutTime, 0f);
        yield return new WaitForSeconds(param.PanelFadeOutTime);

        // The title BGM starts between the panel fade-out and the background fade-out.
        PlayChangeableTitleBGM();

        TweenAlpha.Begin(bg.gameObject, param.BgFadeOutTime, 0f);
        yield return new WaitForSeconds(param.BgFadeOutTime);

        guidelineRoot.SetActive(false);
    }

    /// <summary>
    /// 平常時のみボタンをクリック可能にする
    /// </summary>
    public bool IsEnableClickButton()
    {
        return !_gameSetup.IsRunning && !_isAutoCacheExecution;
    }

    /// <summary>
    /// ゲームスタート
    /// </summary>
    private void OnClickStartButton(GameObject g)
    {
        if (IsEnableClickButton())
        {
            // The statement step runs only after certification and the game start check have
            // finished; its callback, attendSetLanguage, continues to the account-link check.
            StartCoroutine(cuteCertification(() =>
            {
                NtDataTranslateManager.GetInstance().ShowDortedorStatement(attendSetLanguage, true);
            }));
        }
    }

    /// <summary>
    /// 設定メニュー表示
    /// </summary>
    private void OnClickMenuButton(GameObject g)
    {
        if (IsEnableClickButton())
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            ShowMenu();
        }
    }

    /// <summary>
    /// 引継ぎ
    /// </summary>
    private void OnClickTransferButton(GameObject g)
    {
        if (IsEnableClickButton())
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            StartCoroutine(cuteCertification(ShowTransferMenu));
        }
    }

    /// <summary>
    /// Runs the Login coroutine to completion, polls each frame until the game start check is done,
    /// creates the resource path, then calls callback if it is not null.
    /// </summary>
    private System.Collections.IEnumerator cuteCertification(System.Action callback)
    {
        yield return StartCoroutine(Toolbox.NetworkManager._certification.Login());

        // Cuteの認証処理と初期化処理終了を待つ
        while (!Toolbox.BootNetwork.IsDoneGameStartCheck)
        {
            yield return 0;
        }

        CustomPreference.createResourcePath();

        if (callback != null)
        {
            callback();
        }
    }

    private void attendSetLanguage()
    {
        attendSocialAccountDataTrans();
    }

    private void attendSocialAccountDataTrans()
    {
        // ソーシャルアカウント連携への同意を求める場合
        if (GameStartCheckTask.IsSocialAccountDataTransNotSetAndTutorialClear
            && PlayerStaticData._tosAgreementState != PlayerStaticData.AgreementState.Reset
            && PlayerStaticData._privacyPolicyAgreementState != PlayerStaticData.AgreementState.Reset
            && !UIManager.GetInstance().IsAutoCacheClearAfter)
        {
            ShowAccountConnectWindow();
        }
        else
        {
            startGameSetup();
        }
    }

    private void startGameSetup()
    {
        // The ID label is refreshed because certification may have assigned a viewer ID after
        // onFirstStart showed an empty label.
        this.UserIDLabel.text = VideoHostingUtil.GetUserIDHidden(string.Format("ID: {0:#,0}", Cute.Certification.ViewerId).Replace(",", " "));

        //ゲームセットアップが走っていない場合はセットアップを開始
        if (!_gameSetup.IsRunning)
        {
            StartUpDateRegion();
        }
    }

    /// <summary>
    /// The setup coroutine starts only from the region updater's callback, which runs at once when
    /// there is nothing to update, or otherwise after the region request succeeds.
    /// </summary>
    private void StartUpDateRegion()
    {
        var regionUpdater = new UserRegionUpdater();
        regionUpdater.UpDateRegion(() =>
        {
            // セットアップ開始
            StartCoroutine(_gameSetup.StartSetup());
        }
        );
    }

    private void Update()
    {
        _startTimeOfFrame = Time.realtimeSinceStartup;
    }

    public static float GetStartTimeOfFrame()
    {
        return _startTimeOfFrame;
    }

    /// <summary>
    /// 設定ダイアログ表示
    /// </summary>
    private void ShowMenu()
    {
        // The menu prefab is wrapped in a close-button dialog, and the title's GameObject is
        // passed to TitleMenu as ParentObject.
        var obj = Object.Instantiate(this.ButtonMenuObject);
        var scr = obj.GetComponent<TitleMenu>();
        SystemText st = Data.SystemText;

        this.dia = UIManager.GetInstance().CreateDialogClose(false);
        this.dia.SetTitleLabel(st.Get("Title_0006"));
        this.dia.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
        this.dia.SetObj(obj);
        this.dia.SetPanelDepth(1);
        scr.ParentObject = this.gameObject;
    }

    /// <summary>
    /// 引継ぎダイアログ表示
    /// </summary>
    private void ShowTransferMenu()
    {
        this.UserIDLabel.text = VideoHostingUtil.GetUserIDHidden(string.Format("ID: {0:#,0}", Cute.Certification.ViewerId).Replace(",", " "));

        SystemText st = Data.SystemText;

        this.dia = UIManager.GetInstance().CreateDialogClose(false);
        this.dia.SetSize(DialogBase.Size.M);
        this.dia.SetTitleLabel(st.Get("Account_0001"));
        this.dia.SetText(st.Get("OtherTop_0020"), false);
        this.dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        this.dia.SetButtonText(st.Get("Account_0089"), null, null);
        EventDelegate callback = new EventDelegate(() =>
        {
            UIManager.GetInstance().createAccount(AccountBase.DisplayType.TITLE, AccountBase.TransitionOriginalScreen.TITLE);
        });
        // Only the blue button gets a delegate; it opens the account screen with the TITLE display
        // type and origin.
        this.dia.SetButtonDelegate(callback, null, null, null);
    }

    /// <summary>
    /// キャッシュクリア
    /// </summary>
    public void ClearCache()
    {
        if (this.dia != null)
        {
            this.dia.CloseWithoutSelect();
        }

        // The loading overlay stays up until StartCleanCache closes it at its end.
        UIManager.GetInstance().createInSceneLoading(false, false, true, -1);

        // WebViewのキャッシュクリア
        WebViewManager.getInstance().CacheClear();

        // StartCleanCache first waits one second, so the synchronous deletions below run before
        // its asset clearing.
        this.StartCoroutine(this.StartCleanCache());

        // カードマスターファイルを削除する
        CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();

        // 戦闘中情報ファイルを削除する
        RecoveryRecordManagerBase.DeleteRecoveryFile();

        // ローカルログ削除処理
        LocalLog.ClearAllLog();

        // UnityWWWのキャッシュクリア
        NativePluginWrapper.ClearWWWCache();

        // The trace log is emptied and then given a single "Clear Cache" entry, so after a clear
        // it starts with that record.
        LocalLog.ClearTraceLog();
        TaskManager.GetInstance().ClearLastLogKey();
        LocalLog.AccumulateTraceLog("Clear Cache");
    }

    public static void ChangeToSpecialTitleBgm()
    {
        _isSpecialTitleBgm = true;
    }

    public static void ChangeToSpecialTitle()
    {
        _isSpecialTitle = true;
    }

    /// <summary>
    /// キャッシュ消す。
    /// </summary>
    private System.Collections.IEnumerator StartCleanCache()
    {
        // Rebuilds fonts and asset caches after ClearCache's deletions, waits for Caching.ready,
        // then creates a new GameSetup. It ends by showing a result dialog for a manual clear or
        // pressing start for an automatic one, and finally closes the loading overlay.
        yield return new WaitForSeconds(1F);

        FontChanger.FontReset();

        // フォント設定戻す。
        UILabel[] labels = FindObjectsOfType(typeof(UILabel)) as UILabel[];
        if (labels.Length != 0)
        {
            foreach (UILabel label in labels)
            {
                if (label != null)
                {
                    label.RefreshCustom();
                }
            }
        }

        Cute.Toolbox.AssetManager.ClearAllAssetFile();
        Cute.Toolbox.AssetManager.ClearAssetCacheAssetBundle();

        while (Caching.ready == false)
        {
            yield return null;
        }

        this._gameSetup = new GameSetup(this);

        if (!_isAutoCacheExecution)
        {
            SystemText st = Data.SystemText;
            this.dia = UIManager.GetInstance().CreateDialogClose(false);
            this.dia.SetTitleLabel(st.Get("Title_0007"));
            this.dia.SetText(st.Get("Title_0009"), false);
            this.dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            this.dia.SetPanelDepth(3000);
        }
        else
        {
            // The flag is cleared before OnClickStartButton, because IsEnableClickButton would
            // otherwise reject the call; IsAutoCacheClearAfter later makes
            // attendSocialAccountDataTrans skip the account-link prompt.
            _isAutoCacheExecution = false;
            UIManager.GetInstance().IsAutoCacheClearAfter = true;
            OnClickStartButton(null);
        }

        UIManager.GetInstance().closeInSceneLoading(true);
    }

    /// <summary>
    /// ソーシャルアカウント連携を促すウィンドウを表示する
    /// </summary>
    private void ShowAccountConnectWindow()
    {
        SystemText st = Data.SystemText;

        this.dia = UIManager.GetInstance().CreateDialogClose(false);
        this.dia.SetSize(DialogBase.Size.M);
        this.dia.SetTitleLabel(st.Get("Account_0082"));
        this.dia.SetText(st.Get("Account_0083"), false);
        this.dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
        this.dia.SetButtonText(st.Get("Account_0084"), st.Get("Account_0085"));
        EventDelegate callback = new EventDelegate(() =>
        {
            UIManager.GetInstance().createAccount(AccountBase.DisplayType.ACCOUNT_LINK, AccountBase.TransitionOriginalScreen.OTHER);
        });
        EventDelegate skipCallback = new EventDelegate(startGameSetup);
        this.dia.SetButtonDelegate(callback, skipCallback, null, null);
    }
}
