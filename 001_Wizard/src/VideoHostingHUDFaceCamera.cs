/*
 * Shows the face-camera window and lets the user move and resize it on screen, while the window's
 * X, Y, width and height live in VideoHostingManager through the small getter and setter wrappers.
 * Init and ResetFaceCameraWindow turn those values into the window transform, its drag collider
 * and its background sprite through the UI camera's screen-to-world conversion. Tapping the window
 * enters adjust mode, which blocks battle touch and input and shows the resize thumb and the OK
 * and Reset buttons. Dragging the window moves it, and dragging the thumb resizes it. Update
 * records where the press landed so drags keep their grab point, and CheckAdjustBaseParam
 * snapshots the geometry that the drags measure from.
 */
using UnityEngine;
using Wizard;

public class VideoHostingHUDFaceCamera : MonoBehaviour
{
    #region プロパティ

    // 顔サムネイルウィンドウとの差
    private const int FACECAMERAWINDOW_MARGIN_X_LEFT = 20;
    /// <summary>
    /// Stored X is 20 right of the window transform's screen x and stored Y is 20 below it; the
    /// bottom margin keeps the window's lower edge at least 90 pixels above the screen bottom.
    /// </summary>
    private const int FACECAMERAWINDOW_MARGIN_X_RIGHT = 20;
    private const int FACECAMERAWINDOW_MARGIN_Y_TOP = 20;
    private const int FACECAMERAWINDOW_MARGIN_Y_BOTTOM = 90;    // ハードの撮影枠設定ボタンよりも下に来るように余白を設ける

    /// <summary>
    /// Padding added to the stored size to get the background sprite size: X is 20+20 = 40 and Y is
    /// 20+20 = 40.
    /// </summary>
    private const int FACECAMERAWINDOW_BG_MARGIN_X = FACECAMERAWINDOW_MARGIN_X_LEFT + FACECAMERAWINDOW_MARGIN_X_RIGHT;
    private const int FACECAMERAWINDOW_BG_MARGIN_Y = FACECAMERAWINDOW_MARGIN_Y_TOP + FACECAMERAWINDOW_MARGIN_Y_TOP;

    // 顔カメラウィンドウ
    [SerializeField]
    private Transform _faceCameraWindowLocator;
    [SerializeField]
    private Transform _faceCameraWindowTrans;            // 顔ウィンドウのTransform
    [SerializeField]
    private BoxCollider _faceCameraWindowCollision;      // 顔ウィンドウのドラッグ移動判定に使うコライダ
    [SerializeField]
    private UISprite _faceCameraWindowSprite;            // 顔アイコン枠表示用
    /// <summary>
    /// The screen offset from the press point to the thumb and to the window, taken on press and
    /// added back during a drag, so the object keeps its position under the finger.
    /// </summary>
    private Vector2 _touchOffsetThumScr = Vector2.zero;
    private Vector2 _touchOffsetWindowScr = Vector2.zero;

    private bool _initialized = false;

    // 顔カメラウィンドウ位置設定
    private bool _isAdjustFaceCameraWindow;
    [SerializeField]
    private GameObject _adjustFaceCameraRoot;                    // 調整モード ルート
    [SerializeField]
    private Transform _adjustFaceCameraThumbTrans;               // 調整モード 調整用アイコン

    [SerializeField]
    private UIButton _adjustFaceCameraWindowOKButton;
    [SerializeField]
    private UILabel _adjustFaceCameraWindowOKLabel;              // 調整を終了する
    [SerializeField]
    private UIButton _adjustFaceCameraWindowResetButton;
    [SerializeField]
    private UILabel _adjustFaceCameraWindowResetLabel;           // 調整をリセット

    private System.Action _cbOnStartAdjust;
    private System.Action _cbOnEndAdjust;

    /// <summary>
    /// Geometry and thumb screen position taken by CheckAdjustBaseParam; the thumb drag measures
    /// from these, and they bound where the thumb may go.
    /// </summary>
    private Rect _adjustBaseParamWindowRect = new Rect(0f, 0f, 0f, 0f);
    private Vector3 _adjustBaseParamThumbPosScr = Vector2.zero;
    private Vector2 _adjustBaseParamThumbPosLimitTL = Vector2.zero;
    private Vector2 _adjustBaseParamThumbPosLimitBR = Vector2.zero;

    #endregion

    #region Unity基本関数

    void Awake()
    {
        // The window's listener handles both the tap that starts adjust mode and the drag that
        // moves it; the thumb only resizes.
        _adjustFaceCameraWindowOKButton.onClick.Clear();
        _adjustFaceCameraWindowOKButton.onClick.Add(new EventDelegate(OnClickButtonFaceOK));

        _adjustFaceCameraWindowResetButton.onClick.Clear();
        _adjustFaceCameraWindowResetButton.onClick.Add(new EventDelegate(OnClickButtonFaceReset));

        SystemText text = Data.SystemText;
        _adjustFaceCameraWindowOKLabel.text = text.Get("Common_0003");
        _adjustFaceCameraWindowResetLabel.text = text.Get("VideoHosting_0070");

        UIEventListener _currentListener = _faceCameraWindowTrans.GetComponent<UIEventListener>();
        _currentListener.onClick = OnClickButtonFace;
        _currentListener.onDrag = OnDragButtonFace;

        _currentListener = _adjustFaceCameraThumbTrans.GetComponent<UIEventListener>();
        // タッチ、ドラッグ停止もコールバック追加したいけどうまくいかないので、
        // Updateで専用処理にする
        _currentListener.onDrag = OnDragFaceCameraThumb;
    }

    void Start()
    {
        UIRoot uiroot = NGUITools.FindInParents<UIRoot>(gameObject);
        // Scale factor for the sprite, e.g. an active height of 720 on a 1440-pixel-tall screen
        // with orthographic size 1 gives 0.5.
        float uirootCorrect = (float)uiroot.activeHeight / (float)Screen.height;
        //馬鹿げた計算だけど、これで、タテヨコどっちでも良い感じ
        uirootCorrect = uirootCorrect * UIManager.GetInstance().getCamera().orthographicSize;

        _faceCameraWindowSprite.transform.localScale = new Vector3(uirootCorrect, uirootCorrect, 1.0f);

        // The default geometry is set only while none is stored, so the user's adjustment is kept
        // when the overlay is made again. Init applies it and forces the adjust mode off.
        if (GetFaceCameraWindowW() == 0)
        {
            ResetFaceCameraWindow();
        }
        // Init runs after the optional reset, so the stored or default geometry is always applied
        // on startup.
        Init();

        _initialized = true;
    }

    void OnDestroy()
    {
    }

    void Update () {
        // The offsets are taken on every left press, before any drag event of the same press uses
        // them.
        if (Input.GetMouseButtonDown(0))
        {
            _touchOffsetThumScr = UIManager.GetInstance().getCamera().WorldToScreenPoint(_adjustFaceCameraThumbTrans.position) - Input.mousePosition;
            _touchOffsetWindowScr = UIManager.GetInstance().getCamera().WorldToScreenPoint(_faceCameraWindowTrans.position) - Input.mousePosition;
        }
    }

    #endregion

    public void Init()
    {
        //不具合が発生した時の処置
        EndAdjustFaceCameraWindow();

        int winX = GetFaceCameraWindowX();
        int winY = GetFaceCameraWindowY();
        int winW = GetFaceCameraWindowW();
        int winH = GetFaceCameraWindowH();

        // The transform is placed 20 left and 20 above the stored point, e.g. X=100, Y=600 gives
        // screen (80, 620).
        Vector3 pos = new Vector3(winX - FACECAMERAWINDOW_MARGIN_X_LEFT, winY + FACECAMERAWINDOW_MARGIN_Y_TOP, 0);
        _faceCameraWindowTrans.position = UIManager.GetInstance().getCamera().ScreenToWorldPoint(pos);

        // The centre is at (W/2, -H/2), so the collider reaches right and down from the transform,
        // e.g. 72×72 centred at (36, -36).
        _faceCameraWindowCollision.size = new Vector3(winW, winH, 0);
        _faceCameraWindowCollision.center = new Vector3(winW * 0.5f, -winH * 0.5f, 0);

        // The same layout is repeated in ResetFaceCameraWindow and the drag handlers, so any
        // change to it must be made in each.
        _faceCameraWindowSprite.width = winW + FACECAMERAWINDOW_BG_MARGIN_X;
        _faceCameraWindowSprite.height = winH + FACECAMERAWINDOW_BG_MARGIN_Y;

        UpdateFaceCameraThumbPosToWindow();
    }

    #region 録画カメラ顔ウィンドウ設定

    public void SetAdjustSwitchEnable(bool isEnable)
    {
        // The window's taps and drags rely on this collider, so turning its object off stops the
        // window being opened for adjustment.
        if(_faceCameraWindowCollision.gameObject.activeSelf != isEnable)
        {
            _faceCameraWindowCollision.gameObject.SetActive(isEnable);
        }
    }

    public bool GetAdjustSwitchEnable()
    {
        return _faceCameraWindowCollision.gameObject.activeSelf;
    }

    // 顔カメラウィンドウ位置調整中
    public bool GetAdjustFaceCamera()
    {
        return _isAdjustFaceCameraWindow;
    }

    public Transform GetWindowLocator()
    {
        return _faceCameraWindowLocator;
    }

    void _SetTouchEnable(bool isEnable)
    {
        // The battle chain is null-checked at each step, so this still works outside battle, while
        // the input manager is always toggled.
        BattleMgrBase _mgr = BattleMgrBase.GetIns();
        if (_mgr != null)
        {
            BattlePlayer _player = _mgr.BattlePlayer;
            if (_player != null)
            {
                Wizard.Battle.View.BattlePlayerView _view = _player.PlayerBattleView;
                if (_view != null)
                {
                    _view.SetTouchable(isEnable);
                }
            }
        }

        GameMgr.GetIns().GetInputMgr().SetInputEnable(isEnable);
    }

    /// <summary>
    /// 顔カメラウィンドウ設定開始
    /// </summary>
    public void StartAdjustFaceCameraWindow()
    {
        // Touch is blocked first, then the thumb is placed and the base snapshot taken, so the
        // limits match the thumb's position.
        _SetTouchEnable(false);

        UpdateFaceCameraThumbPosToWindow();
        CheckAdjustBaseParam();

        _isAdjustFaceCameraWindow = true;
        _adjustFaceCameraRoot.SetActive(true);
        _faceCameraWindowSprite.gameObject.SetActive(true);

        if (null != _cbOnStartAdjust)
        {
            _cbOnStartAdjust();
        }
    }

    // 顔のウィンドウに応じたつまみの値を更新
    private void UpdateFaceCameraThumbPosToWindow()
    {
        Vector3 wPos = UIManager.GetInstance().getCamera().WorldToScreenPoint(_faceCameraWindowTrans.position);

        // The thumb sits at the background's bottom-right corner, e.g. a 72×72 window puts it 112
        // right and 112 below the transform.
        wPos.x += (GetFaceCameraWindowW() + FACECAMERAWINDOW_BG_MARGIN_X);
        wPos.y -= (GetFaceCameraWindowH() + FACECAMERAWINDOW_BG_MARGIN_Y);
        Vector3 wsPos = UIManager.GetInstance().getCamera().ScreenToWorldPoint(wPos);

        _adjustFaceCameraThumbTrans.position = wsPos;
    }


    /// <summary>
    /// 顔カメラウィンドウ設定終了
    /// </summary>
    public void EndAdjustFaceCameraWindow()
    {
        // Touch is always re-enabled and the end callback always fires, even when adjust mode was
        // not active, as it is at Init.
        _SetTouchEnable(true);

        _isAdjustFaceCameraWindow = false;
        _adjustFaceCameraRoot.SetActive(false);
        _faceCameraWindowSprite.gameObject.SetActive(false);

        if (null != _cbOnEndAdjust)
        {
            _cbOnEndAdjust();
        }
    }

    public void ResetFaceCameraWindow()
    {
        int winX = VideoHostingUtil.GetFaceCameraWindowXDefault();
        int winY = VideoHostingUtil.GetFaceCameraWindowYDefault();
        // 72 is also the smallest size the thumb limits in CheckAdjustBaseParam allow.
        int winW = 72;
        int winH = 72;

        SetFaceCameraWindowX(winX);
        SetFaceCameraWindowY(winY);
        SetFaceCameraWindowW(winW);
        SetFaceCameraWindowH(winH);

        // The default values are written to the manager first, and then applied to the same layout
        // Init uses.
        Vector3 pos = new Vector3(winX - FACECAMERAWINDOW_MARGIN_X_LEFT, winY + FACECAMERAWINDOW_MARGIN_Y_TOP, 0);
        _faceCameraWindowTrans.position = UIManager.GetInstance().getCamera().ScreenToWorldPoint(pos);

        _faceCameraWindowCollision.size = new Vector3(winW, winH, 0);
        _faceCameraWindowCollision.center = new Vector3(winW * 0.5f, -winH * 0.5f, 0);

        _faceCameraWindowSprite.width = winW + FACECAMERAWINDOW_BG_MARGIN_X;
        _faceCameraWindowSprite.height = winH + FACECAMERAWINDOW_BG_MARGIN_Y;

        UpdateFaceCameraThumbPosToWindow();
        CheckAdjustBaseParam();
    }

    public bool GetInitialized()
    {
        return _initialized;
    }

    public void SetCallBackOnAdjustStart(System.Action cb)
    {
        _cbOnStartAdjust = cb;
    }

    public void SetCallBackOnAdjustEnd(System.Action cb)
    {
        _cbOnEndAdjust = cb;
    }
    #endregion

    #region MGRコンバータ

    private int GetFaceCameraWindowX()
    {
        return VideoHostingManager.instance.GetFaceCameraWindowX();
    }

    private void SetFaceCameraWindowX(int val)
    {
        VideoHostingManager.instance.SetFaceCameraWindowX(val);
    }

    private int GetFaceCameraWindowY()
    {
        return VideoHostingManager.instance.GetFaceCameraWindowY();
    }

    private void SetFaceCameraWindowY(int val)
    {
        VideoHostingManager.instance.SetFaceCameraWindowY(val);
    }

    private int GetFaceCameraWindowW()
    {
        return VideoHostingManager.instance.GetFaceCameraWindowWidth();
    }

    private void SetFaceCameraWindowW(int val)
    {
        VideoHostingManager.instance.SetFaceCameraWindowWidth(val);
    }

    private int GetFaceCameraWindowH()
    {
        return VideoHostingManager.instance.GetFaceCameraWindowHeight();
    }

    private void SetFaceCameraWindowH(int val)
    {
        VideoHostingManager.instance.SetFaceCameraWindowHeight(val);
    }

    #endregion

    /*　カメラウィンドウ位置調整　*****/

    /// <summary>
    /// 録画ウィンドウ Click
    /// </summary>
    private void OnClickButtonFace(GameObject obj)
    {
        // A tap during adjust mode is ignored, so the start callback and the touch blocking are
        // not repeated.
        if (GetAdjustFaceCamera())
        {
            return;
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        StartAdjustFaceCameraWindow();
    }

    /// <summary>
    /// 録画ウィンドウ調整 - 終了
    /// </summary>
    private void OnClickButtonFaceOK()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        EndAdjustFaceCameraWindow();
    }

    /// <summary>
    /// 録画ウィンドウ調整 - リセット
    /// </summary>
    private void OnClickButtonFaceReset()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        ResetFaceCameraWindow();
    }

    /// <summary>
    /// 調整中のドラッグ
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="delta"></param>
    private void OnDragFaceCameraThumb(GameObject obj, Vector2 delta)
    {
        if (!_isAdjustFaceCameraWindow)
        {
            return;
        }

        // Drag events arriving after the left button is released are dropped.
        if(!Input.GetMouseButton(0))
        {
            return;
        }

        Vector3 scrPosThumb = Input.mousePosition;
        scrPosThumb += (Vector3)_touchOffsetThumScr;

        // The dominant axis decides the move, and the other axis is set so the thumb stays on the
        // down-right diagonal, e.g. dx=30, dy=10 moves y to 30 below the base, so width and height
        // both grow by 30.
        float moveThumbX = scrPosThumb.x - _adjustBaseParamThumbPosScr.x;
        float moveThumbY = scrPosThumb.y - _adjustBaseParamThumbPosScr.y;
        if (Mathf.Abs(moveThumbX) > Mathf.Abs(moveThumbY))
        {
            scrPosThumb.y = _adjustBaseParamThumbPosScr.y + -moveThumbX;
        }
        else if (Mathf.Abs(moveThumbX) < Mathf.Abs(moveThumbY))
        {
            scrPosThumb.x = _adjustBaseParamThumbPosScr.x + -moveThumbY;
        }

        // X is clamped between the shrink limit (TL) and growth limit (BR). For Y, BR is the lower
        // bound, since screen y grows upward.
        scrPosThumb.x = Mathf.Clamp(scrPosThumb.x, _adjustBaseParamThumbPosLimitTL.x, _adjustBaseParamThumbPosLimitBR.x);
        scrPosThumb.y = Mathf.Clamp(scrPosThumb.y, _adjustBaseParamThumbPosLimitBR.y, _adjustBaseParamThumbPosLimitTL.y);

        _adjustFaceCameraThumbTrans.position = UIManager.GetInstance().getCamera().ScreenToWorldPoint(scrPosThumb);

        // The vertical move is negated, so dragging down makes the height larger.
        moveThumbX = scrPosThumb.x - _adjustBaseParamThumbPosScr.x;
        moveThumbY = -(scrPosThumb.y - _adjustBaseParamThumbPosScr.y);

        // Sizes are always the base snapshot plus the total move, not the last frame plus a delta,
        // so each event stands alone.
        int wWidth = (int)(_adjustBaseParamWindowRect.width + moveThumbX);
        int wHeight = (int)(_adjustBaseParamWindowRect.height + moveThumbY);

        SetFaceCameraWindowW(wWidth);
        SetFaceCameraWindowH(wHeight);

        _faceCameraWindowSprite.width = wWidth + FACECAMERAWINDOW_BG_MARGIN_X;
        _faceCameraWindowSprite.height = wHeight + FACECAMERAWINDOW_BG_MARGIN_Y;
        _faceCameraWindowCollision.size = new Vector3(wWidth, wHeight, 0);
        _faceCameraWindowCollision.center = new Vector3(wWidth * 0.5f, -wHeight * 0.5f, 0);
    }

    /// <summary>
    /// 調整中のドラッグ
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="delta"></param>
    private void OnDragButtonFace(GameObject obj, Vector2 delta)
    {
        if (!_isAdjustFaceCameraWindow)
        {
            return;
        }

        if(!Input.GetMouseButton(0))
        {
            return;
        }

        // Limits are in screen pixels on the transform position, which is the window's top-left
        // offset by the margins.
        Vector3 clampMax = Vector3.zero;
        Vector3 clampMin = Vector3.zero;

        Vector3 scrPos = Input.mousePosition;
        scrPos += (Vector3)_touchOffsetWindowScr;

        clampMin.x = 0;
        clampMax.x = Screen.width - (GetFaceCameraWindowW() + FACECAMERAWINDOW_MARGIN_X_LEFT + FACECAMERAWINDOW_MARGIN_X_RIGHT);

        // The lower limit keeps the window's bottom, plus its top padding, at least 90 pixels
        // above the screen bottom.
        clampMin.y = FACECAMERAWINDOW_MARGIN_Y_BOTTOM + (GetFaceCameraWindowH() + FACECAMERAWINDOW_MARGIN_Y_TOP);
        clampMax.y = Screen.height - FACECAMERAWINDOW_MARGIN_Y_TOP + FACECAMERAWINDOW_MARGIN_Y_TOP;

        scrPos.x = Mathf.Clamp(scrPos.x, clampMin.x, clampMax.x);
        scrPos.y = Mathf.Clamp(scrPos.y, clampMin.y, clampMax.y);

        _faceCameraWindowTrans.position = UIManager.GetInstance().getCamera().ScreenToWorldPoint(scrPos);

        // The stored point is turned back from the transform position with the margins, matching
        // the offsets Init applies.
        SetFaceCameraWindowX( (int)scrPos.x + FACECAMERAWINDOW_MARGIN_X_LEFT );
        SetFaceCameraWindowY( (int)scrPos.y - FACECAMERAWINDOW_MARGIN_Y_TOP );

        UpdateFaceCameraThumbPosToWindow();
        CheckAdjustBaseParam();
    }

    private void CheckAdjustBaseParam()
    {
        // Must run again after any move or reset, since the thumb drag measures only from this
        // snapshot.
        _adjustBaseParamWindowRect.x = GetFaceCameraWindowX();
        _adjustBaseParamWindowRect.y = GetFaceCameraWindowY();
        _adjustBaseParamWindowRect.width = GetFaceCameraWindowW();
        _adjustBaseParamWindowRect.height = GetFaceCameraWindowH();

        _adjustBaseParamThumbPosScr = UIManager.GetInstance().getCamera().WorldToScreenPoint(_adjustFaceCameraThumbTrans.position);

        // Growth is capped by a 400 size limit, by the room to the right edge and by the room
        // above the bottom margin, e.g. 72×72 at X=100, Y=600 on a 1280-wide screen gives min(328,
        // 328, 1088, 438) = 328.
        int maxUp = (int)(400f - _adjustBaseParamWindowRect.width);
        int maxDown = (int)(400f - _adjustBaseParamWindowRect.height);
        int maxRight = (int)(Screen.width - FACECAMERAWINDOW_MARGIN_X_RIGHT - (_adjustBaseParamWindowRect.x + _adjustBaseParamWindowRect.width));
        int maxLeft = (int)(_adjustBaseParamWindowRect.y - _adjustBaseParamWindowRect.height - FACECAMERAWINDOW_MARGIN_Y_BOTTOM);

        maxUp = Mathf.Min(maxUp, maxRight);
        maxDown = Mathf.Min(maxDown, maxLeft);

        int val = Mathf.Min(maxUp, maxDown);

        // Shrinking stops at 72 on both axes and growth stops at val, so the size stays between 72
        // and 72+val.
        _adjustBaseParamThumbPosLimitTL.x = _adjustBaseParamThumbPosScr.x - (_adjustBaseParamWindowRect.width - 72f);
        _adjustBaseParamThumbPosLimitTL.y = _adjustBaseParamThumbPosScr.y + (_adjustBaseParamWindowRect.height - 72f);
        _adjustBaseParamThumbPosLimitBR.x = _adjustBaseParamThumbPosScr.x + val;
        _adjustBaseParamThumbPosLimitBR.y = _adjustBaseParamThumbPosScr.y - val;
    }
}
