/*
 * Drives the on-screen controls for recording and live publishing: a play button, a settings
 * button and a blinking status popup, each shown or hidden from the current mode (Null, Recording,
 * Publishing) and status (Idle, Playing, Pause). Callers fix the mode through Init, then the
 * public On... handlers move the status. Each change re-runs the popup and button refresh from the
 * pair. The play button waits briefly behind a loading indicator before telling
 * VideoHostingManager to start. The face-camera window is handled by the child
 * VideoHostingHUDFaceCamera, to which the adjust-related methods forward. Update animates the
 * popup and applies a status re-sync from the manager when one was requested.
 */
using UnityEngine;
using Wizard;

public class VideoHostingHUD : MonoBehaviour {
    // 音ゲーバトル態勢に入った時に入力を受けるように入力を受け付け時だけレイヤーを変更する
    public static int CONTROLBUTTON_LAYER_DEFAULT;
    public static int CONTROLBUTTON_LAYER_BATTLE;

    const float DELAY_PLAY_SEC = 0.3f;

    #region プロパティ

    // ステータス表示部
    [SerializeField]
    UIPanel _statusPopupPanel;
    [SerializeField]
    UILabel _statusPopupLabel;
    [SerializeField]
    UISprite _statusPopupRecSprite;

    /// <summary>
    /// Sprite names for the settings button in publishing and recording modes; the ON name is used
    /// only as the pressed sprite.
    /// </summary>
    readonly static string SETTING_BUTTON_SPRITENAME_PUB_OFF = "icon_nico_off";
    readonly static string SETTING_BUTTON_SPRITENAME_PUB_ON = "icon_nico_on";
    readonly static string SETTING_BUTTON_SPRITENAME_REC_OFF = "icon_rec_option_off";
    readonly static string SETTING_BUTTON_SPRITENAME_REC_ON = "icon_rec_option_on";

    /// <summary>
    /// In recording mode the label sits 20 units further right than in publishing mode, and only in
    /// recording mode is the rec sprite shown.
    /// </summary>
    readonly static Vector3 STATUSPOPUP_LABEL_POS_PUBLISHING = new Vector3(9.6f, -24.0f, 0.0f);
    readonly static Vector3 STATUSPOPUP_LABEL_POS_RECORDING = new Vector3(29.6f, -24.0f, 0.0f);

    // ステータス表示部アニメ
    float _statusPopupAlpha = 0.0f;     // ステータスPopUp 透過値
    const float STATUSPOPUP_ALPHA_MIN = 0.0f;      // ステータスPopUp 透過アニメ値の最小
    const float STATUSPOPUP_ALPHA_MAX = 1.0f;      // ステータスPopUp 透過アニメ値の最大
    const float STATUSPOPUP_ALPHA_SPEED = 1.0f;    // ステータスPopUp 透過アニメ値増減速度
    bool _statusPopupAlphaDown = false;     // ステータスPopUp 透過値減らす

    // HUDボタン管理
    [SerializeField]
    GameObject _controlButtonRoot;
    [SerializeField]
    UIButton _playButton;
    [SerializeField]
    UILabel _playButtonLabel;
    [SerializeField]
    UIButton _settingButton;
    [SerializeField]
    UISprite _settingButtonSprite;

    public enum HUDMode {
        Null = 0,
        Recording,
        Publishing
    }
    public enum HUDStatus {
        Idle = 0,
        Playing,
        Pause
    }

    HUDMode _mode = HUDMode.Null;
    HUDStatus _status = HUDStatus.Idle;

    /// <summary>
    /// Pending delayed-play coroutine, kept so that a second tap can stop it before starting a new
    /// one.
    /// </summary>
    Coroutine _coroutine = null;

    /// <summary>
    /// Set only for the recording menu and cleared by its OnClose handler; it stays null for the
    /// publishing menu, which the manager opens.
    /// </summary>
    DialogBase _menuDialog;

    [SerializeField]
    VideoHostingHUDFaceCamera _faceCamera;

    private bool _isInitialized = false;
    /// <summary>
    /// Set from outside and consumed on the next Update, so the manager state is read at most once
    /// per frame.
    /// </summary>
    private bool _isReqInitFromSystem = false;
    #endregion

    #region Unity基本関数

    void Awake()
    {
        // The layers are looked up by name before any button is touched, and the button root
        // starts on the default layer.
        CONTROLBUTTON_LAYER_DEFAULT = LayerMask.NameToLayer("Loading");
        CONTROLBUTTON_LAYER_BATTLE = LayerMask.NameToLayer("FrontUI");
        SetControlButtonLayer(CONTROLBUTTON_LAYER_DEFAULT);
    }

    void Start()
    {
        // メイン
        _playButton.onClick.Clear();
        // Clear before Add, so the buttons hold only this component's handlers, even if the
        // inspector had others.
        _playButton.onClick.Add(new EventDelegate(OnClickButtonPlay));

        _settingButton.onClick.Clear();
        _settingButton.onClick.Add(new EventDelegate(OnClickButtonSetting));

        _faceCamera.SetCallBackOnAdjustStart(OnStartAdjustFaceCameraWindow);
        _faceCamera.SetCallBackOnAdjustEnd(OnEndAdjustFaceCameraWindow);
        SetFaceCameraAdjustSwitchEnable(false);

        _isInitialized = true;
    }

    void OnDestroy()
    {
    }

	// Update is called once per frame
	void Update () {
        // The popup keeps animating even while its panel is inactive, so its alpha is already in
        // motion when it is shown.
        if(_mode != HUDMode.Null)
        {
            UpdatePopup();
        }
        if (_isReqInitFromSystem)
        {
            _InitStatusFromSystem();
            _isReqInitFromSystem = false;
        }
    }
    #endregion

    public bool GetInitialized()
    {
        // True only once both this Start and the face camera's Start have run.
        return _isInitialized && _faceCamera.GetInitialized();
    }

    public void SetReqInitFromSystem(bool isReq)
    {
        _isReqInitFromSystem = isReq;
    }

    private void _InitStatusFromSystem()
    {
        HUDStatus status = HUDStatus.Idle;
        // Publishing is checked first, so if the manager reports both publishing and recording,
        // the publishing pause flag decides the status.
        if (VideoHostingManager.instance.IsPublising())
        {
            status = (VideoHostingManager.instance.IsPublishingPause()) ?
                        HUDStatus.Pause : HUDStatus.Playing;
        }
        else if (VideoHostingManager.instance.IsRecording())
        {
            status = (VideoHostingManager.instance.IsRecordingPause()) ?
                        HUDStatus.Pause : HUDStatus.Playing;
        }

        _SetStatus(status);

        // 顔ウィンドウのドラッグ判定設定
        // DragObjectでしかドラッグ処理できないので、ここで設定
        VideoHostingUtil.FaceCameraAdjustSwitch();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="mode"></param>
    public void Init(HUDMode mode)
    {
        // The mode must be stored before the refreshes, since both read it together with the
        // current status.
        _mode = mode;
        ChangeControlPopupStatus(_mode, _status);
        ChangeControlButtonStatus(_mode, _status);

        // Init reapplies the stored window geometry; Reset gives the defaults only while none is
        // stored yet, so the user's adjustment is kept.
        _faceCamera.Init();
        if (VideoHostingManager.instance.GetFaceCameraWindowWidth() == 0)
        {
            _faceCamera.ResetFaceCameraWindow();
        }
    }

    /// <summary>
    /// ステータス切り替え
    /// </summary>
    /// <param name="status"></param>
    private void _SetStatus(HUDStatus status)
    {
        // The only place the status changes; the popup and buttons are always redrawn from the new
        // pair.
        _status = status;
        ChangeControlPopupStatus(_mode, _status);
        ChangeControlButtonStatus(_mode, _status);
    }

    public bool IsSettingMenuDialogOpen()
    {
        return (null != _menuDialog);
    }

    public void CloseSettingMenuDialog()
    {
        if(null != _menuDialog)
        {
            // The field is not cleared here; OnCloseRecordingMenu clears it once the dialog fires
            // OnClose.
            _menuDialog.Close();
        }
    }
    #region アニメーション

    /// <summary>
    /// ステータスPopUp - Show/Hideを切り替え
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="status"></param>
    private void ChangeControlPopupStatus(HUDMode mode, HUDStatus status)
    {
        // The popup is shown only while Playing, so it is hidden when Idle or paused.
        bool _visible = (status == HUDStatus.Playing);

        switch (mode)
        {
            case HUDMode.Null:
                _statusPopupPanel.gameObject.SetActive(false);
                break;
            case HUDMode.Recording:
                _statusPopupLabel.transform.localPosition = STATUSPOPUP_LABEL_POS_RECORDING;
                _statusPopupLabel.text = Data.SystemText.Get("VideoHosting_0028");
                // Each refresh restarts the blink from fully transparent and fading in, e.g. a
                // pause followed by a resume fades the popup in again from 0.
                _statusPopupPanel.alpha = 0.0f;
                _statusPopupAlpha = 0.0f;
                _statusPopupAlphaDown = false;
                _statusPopupRecSprite.gameObject.SetActive(true);
                _statusPopupPanel.gameObject.SetActive(_visible);
                break;
            case HUDMode.Publishing:
                _statusPopupLabel.transform.localPosition = STATUSPOPUP_LABEL_POS_PUBLISHING;
                _statusPopupLabel.text = Data.SystemText.Get("VideoHosting_0029");
                _statusPopupPanel.alpha = 0.0f;
                _statusPopupAlpha = 0.0f;
                _statusPopupAlphaDown = false;
                _statusPopupRecSprite.gameObject.SetActive(false);
                _statusPopupPanel.gameObject.SetActive(_visible);
                break;
        }
    }

    private void ChangeControlButtonStatus(HUDMode mode, HUDStatus status)
    {
        // The play button shows only when Idle. The settings button shows for Playing or Pause. In
        // Null mode both are hidden.
        bool _visible0 = (mode != HUDMode.Null && status == HUDStatus.Idle);
        bool _visible1 = (mode != HUDMode.Null && (!_visible0));

        _playButton.gameObject.SetActive(_visible0);
        // A disabled button is greyed rather than hidden, so the SetPushEnable methods must re-run
        // this refresh to update the grey state.
        UIManager.SetObjectToGrey(_playButton.gameObject, !_playButton.enabled);
        _playButtonLabel.text = Data.SystemText.Get("VideoHosting_0022");

        // ボタンスプライト設定
        if (mode == HUDMode.Publishing)
        {
            // HUDボタンのスプライト差し替え
            // スプライトを直接差し替えしてもボタンの背景色は変更されないので、
            // Normal、Disbled、Pressedも差し替えして対応
            _settingButtonSprite.spriteName = SETTING_BUTTON_SPRITENAME_PUB_OFF;
            _settingButton.normalSprite = SETTING_BUTTON_SPRITENAME_PUB_OFF;
            _settingButton.disabledSprite = SETTING_BUTTON_SPRITENAME_PUB_OFF;
            _settingButton.pressedSprite = SETTING_BUTTON_SPRITENAME_PUB_ON;
        }
        else
        {
            _settingButtonSprite.spriteName = SETTING_BUTTON_SPRITENAME_REC_OFF;
            _settingButton.normalSprite = SETTING_BUTTON_SPRITENAME_REC_OFF;
            _settingButton.disabledSprite = SETTING_BUTTON_SPRITENAME_REC_OFF;
            _settingButton.pressedSprite = SETTING_BUTTON_SPRITENAME_REC_ON;
        }

        _settingButton.gameObject.SetActive(_visible1);
        UIManager.SetObjectToGrey(_settingButton.gameObject, !_settingButton.enabled);
    }

    public void SetControlButtonLayer(int layer)
    {
        MotionUtils.SetLayerAll(_controlButtonRoot, layer);
    }

    public void SetPushEnablePlay(bool isEnable)
    {
        // The refresh runs only when the flag really changes, so repeated calls with the same
        // value do no work.
        if(_playButton.enabled != isEnable)
        {
            _playButton.enabled = isEnable;
            ChangeControlButtonStatus(_mode, _status);
        }
    }

    public void SetPushEnableSetting(bool isEnable)
    {
        if (_settingButton.enabled != isEnable)
        {
            _settingButton.enabled = isEnable;
            ChangeControlButtonStatus(_mode, _status);
        }
    }

    /// <summary>
    /// 点滅アニメ - 更新処理
    /// </summary>
    void UpdatePopup()
    {
        // A true return means the value hit a bound, so the direction flips and the next frame
        // moves the other way.
        if (UpdatePingPongByDeltaTime(
                ref this._statusPopupAlpha,
                STATUSPOPUP_ALPHA_MIN,
                STATUSPOPUP_ALPHA_MAX,
                STATUSPOPUP_ALPHA_SPEED,
                this._statusPopupAlphaDown)
        )
        {
            this._statusPopupAlphaDown = !this._statusPopupAlphaDown;   // 増減方向切り替え
        }
        this._statusPopupPanel.alpha = this._statusPopupAlpha;         // 透過値を反映させる
    }

    /// <summary>
    /// 値の増減処理
    /// min/maxでPinpong増減する変数を更新
    /// </summary>
    /// <param name="val"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <param name="speed"></param>
    /// <param name="isdown"></param>
    /// <returns></returns>
    static bool UpdatePingPongByDeltaTime(
        ref float val,
        float min,
        float max,
        float speed,
        bool isdown
    ) {
        bool _isFlipDir = false;

        if (isdown)
        {
            // Each call moves by speed times the fixed timestep, e.g. with speed 1 and a 0.02 step
            // a sweep takes 50 calls.
            val -= speed * Time.fixedDeltaTime;
            if (val < min)
            {
                val = min;
                _isFlipDir = true;  // アニメ増減方向変更フラグ
            }
        }
        else
        {
            val += speed * Time.fixedDeltaTime;
            // Overshoot is clamped, e.g. 0.99 + 0.02 gives 1.01, which becomes 1 and returns true.
            if (val > max)
            {
                val = max;
                _isFlipDir = true; // 増減方向変更フラグ
            }
        }
        return _isFlipDir;
    }
    #endregion

    #region 録画カメラ顔ウィンドウ設定

    /// <summary>
    /// 顔ウィンドウ設定開始
    /// </summary>
    public void InitFaceCameraAdjust()
    {
        // Re-applies the stored window geometry and leaves adjust mode, which the face camera's
        // Init always does.
        _faceCamera.Init();
    }

    /// <summary>
    /// 顔ウィンドウ設定終了
    /// </summary>
    public void EndFaceCameraAdjust()
    {
        _faceCamera.EndAdjustFaceCameraWindow();
    }

    /// <summary>
    /// 顔ウィンドウ変更スイッチ有効無効設定
    /// </summary>
    public void SetFaceCameraAdjustSwitchEnable(bool isEnable)
    {
        _faceCamera.SetAdjustSwitchEnable(isEnable);
    }

    public bool GetFaceCameraAdjustSwitchEnable()
    {
        return _faceCamera.GetAdjustSwitchEnable();
    }
    #endregion

    public Transform GetFaceCameraWindowLocator()
    {
        return _faceCamera.GetWindowLocator();
    }

    /// <summary>
    /// 再生ボタン
    /// </summary>
    private void OnClickButtonPlay()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        // Stopping the pending coroutine means rapid taps restart the 0.3 s wait instead of
        // starting recording or publishing twice.
        if (null != _coroutine)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        // ロード開始
        UIManager.GetInstance().createInSceneCenterLoading(false, false);
        // The loading indicator opened above is closed in _DelayPlay, so both run as a pair after
        // the delay.
        _coroutine = StartCoroutine(Timer.DelayMethod(DELAY_PLAY_SEC, _DelayPlay));
    }

    private void _DelayPlay()
    {
        // ロード終了
        UIManager.GetInstance().closeInSceneCenterLoading(true, false);

        // 録画開始
        if (_mode == HUDMode.Recording)
        {
            // The face window is hidden when recording and shown when publishing, just before the
            // manager starts.
            VideoHostingManager.instance.SetFaceCameraWindowVisible(false);
            VideoHostingManager.instance.StartRecording();
        }
        else
        {
            VideoHostingManager.instance.SetFaceCameraWindowVisible(true);
            VideoHostingManager.instance.StartPublishing();
        }
    }

    /// <summary>
    /// 設定ボタン
    /// </summary>
    private void OnClickButtonSetting()
    {
        // Only the recording dialog sets _menuDialog, so this guard never blocks the publishing
        // menu.
        if (IsSettingMenuDialogOpen())
        {
            // すでに開いていたら応答しない
            return;
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        // 設定メニュー開く
        if (_mode == HUDMode.Recording)
        {
            // 録画中は録画メニューダイアログを表示
            if(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.RecordPauseInMenu))
            {
                // Recording is paused automatically when the saved option asks for it, before the
                // menu opens.
                VideoHostingUtil.AutoPauseRecording(false);
            }
            _menuDialog = UIManager.GetInstance().createSetting(Wizard.Dialog.Setting.SettingBase.Type.VIDEOHOSTING_MENU_RECORD);
            _menuDialog.SetTitleLabel(Data.SystemText.Get("VideoHosting_0047"));
            // This handler is what later makes IsSettingMenuDialogOpen false again.
            _menuDialog.OnClose += OnCloseRecordingMenu;

        }
        else
        {
            // 生放送中は生放送メニューダイアログを表示
            VideoHostingManager.instance.ShowPublishingMenu();
        }
    }

    private void OnCloseRecordingMenu()
    {
        // Clearing the reference lets the settings button open a new menu.
        _menuDialog = null;
    }

    /// <summary>
    /// 駅敵カメラ顔ウィンドウ設定開始直後
    /// </summary>
    private void OnStartAdjustFaceCameraWindow()
    {
        
    }

    /// <summary>
    /// 駅敵カメラ顔ウィンドウ設定終了直後
    /// </summary>
    private void OnEndAdjustFaceCameraWindow()
    {
    }

    public void OnStartRecording()
    {
        // These public handlers are the entry points for status changes; each one only sets the
        // status and redraws.
        _SetStatus(HUDStatus.Playing);
    }

    public void OnFinishRecording()
    {
        _SetStatus(HUDStatus.Idle);
    }

    public void OnPauseRecording()
    {
        _SetStatus(HUDStatus.Pause);
    }

    public void OnResumeRecording()
    {
        _SetStatus(HUDStatus.Playing);
    }

    public void OnStartPublishing()
    {
        _SetStatus(HUDStatus.Playing);
    }

    public void OnFinishPublishing()
    {
        // Ending publishing also turns off the face window's adjust switch, so it can't be dragged
        // until enabled again.
        _SetStatus(HUDStatus.Idle);

        // 顔カメラの位置調整は配信をもって終了
        SetFaceCameraAdjustSwitchEnable(false);
    }

    public void OnPausePublishing()
    {
        _SetStatus(HUDStatus.Pause);
    }
}
