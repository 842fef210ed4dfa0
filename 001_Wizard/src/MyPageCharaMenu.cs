/*
 * Drives the my page card carousel: a horizontal NGUI scroll whose position selects one of 40
 * slots and also rotates a card holder around the vertical axis. Start clones 40 slot textures 100
 * units apart, restores the saved center index, wires the evolve button, and registers tap and
 * drag handlers on a collider. The drag handlers record time and position samples, and on release
 * turn them into a flick speed. Once IsAbleUpdate passes, Update centers on the saved index on the
 * first frame. After that it maps the scroll x to a slot index and an angle, and applies the flick
 * speed as decaying inertia that snaps to a slot when it runs out. SaveCenterCardIndex stores the
 * current index for the next load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wizard;
using static Wizard.Data;

public class MyPageCharaMenu : MonoBehaviour
{
    [SerializeField]
    private UIButton sinkaButton;

    [SerializeField]
    private UILabel labelSinkaButton;

    [SerializeField]
    private UITexture originalTex;

    [SerializeField]
    private GameObject texBase;

    private UITexture[] caharaTex;

    [SerializeField]
    private MyPageCenterCard cardManager;

    [SerializeField]
    private GameObject CardMainObj;

    /// <summary>
    /// Scales the measured flick speed into the starting inertia speed.
    /// </summary>
    [SerializeField]
    private float InitialSpeed = 22f;

    /// <summary>
    /// Deceleration at the start of each flick; DecelerationAdd raises it by that amount per second
    /// while the flick lasts.
    /// </summary>
    [SerializeField]
    private float DecelerationBase = 3.5f;

    [SerializeField]
    private float DecelerationAdd = 10f;

    /// <summary>
    /// Minimum speed across the whole drag for a release to start inertia.
    /// </summary>
    [SerializeField]
    private float DragSpeed = 2.1f;

    /// <summary>
    /// Minimum speed over the last few samples, so a drag that stopped before release gives no
    /// inertia.
    /// </summary>
    [SerializeField]
    private float DragSpeed2 = 0.1f;

    [SerializeField]
    private UIScrollView scroll;

    [SerializeField]
    private GameObject scrollColliderObj;

    /// <summary>
    /// Slot spacing in scroll units; Update also divides by it to get the index, and 40 slots span
    /// 4000, one full turn.
    /// </summary>
    private const float SCROLL_X_SIZE = 100f;

    [SerializeField]
    private UICenterOnChild scrollCenterOnChild;

    /// <summary>
    /// Starts at -1 so the first index computed in Update always counts as a change.
    /// </summary>
    private int _oldIndex = -1;

    private float _beforeCircleAngle;

    /// <summary>
    /// True while the drag moves toward negative x; Update scrolls by a positive amount when it is
    /// true and a negative amount when it is false.
    /// </summary>
    private bool _isClockwise;

    private float _currentSpeed;

    private float _currentDeceleration;

    private bool _isOnEnable;

    private struct DragInfo
    {
        public DragInfo(float time, float posX)
        {
            this.time = time;
            this.posX = posX;
        }

        public float time;
        public float posX;
    }

    private IList<DragInfo> _dragInfoList;

    private int _currentIndex;

    private bool _isFirstUpdate = true;

    private float _soundTimer;


    /// <summary> 強制的に表示だけする </summary>
    public bool IsForceActive { get; set; }

    public UIButton EvolutionButton { get { return sinkaButton; } }

    private const string LABEL_BUTTON_EVO_TEXT    = "Card_0030";
    private const string LABEL_BUTTON_RETURN_TEXT = "Card_0067";

    private void Start()
    {
        // 40 slots at 100 units each cover 4000 units, matching the per-turn width used in Update.
        caharaTex = new UITexture[40];

        for (var i = 0; i < caharaTex.Length; i++)
        {
            caharaTex[i] = GameObject.Instantiate(originalTex);
            caharaTex[i].transform.parent = texBase.transform;
            caharaTex[i].transform.localScale = new Vector3(0.35f, 0.35f, 1.0f);
            // Slot i sits at x = i * 100, e.g. slot 3 at 300, and is named by its number.
            caharaTex[i].transform.transform.localPosition = new Vector3(i * SCROLL_X_SIZE, 0, 0);
            caharaTex[i].gameObject.name = i.ToString();
        }

        originalTex.gameObject.SetActive(false);

        LoadCenterCardIndex();

        sinkaButton.onClick.Clear();
        sinkaButton.onClick.Add(new EventDelegate(() =>
        {
            // Ignored while the card is still turning from a previous press.
            if (cardManager.CardDetail.IsCardObjRotateTween)
            {
                return;
            }
            cardManager.ChangeEvoDisplay(_currentIndex);
            cardManager.PlayCardRotationAnime(_currentIndex, cardManager.IsAfterEvolution(_currentIndex));
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_MYPAGE_EVOLVE);
            GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_MYPAGE_EVO_1);
            GameMgr.GetIns().GetEffectMgr().Start(
                 EffectMgr.EffectType.CMN_MYPAGE_EVO_1,
                 new Vector3(0, 0.3f, 0)
                 );
            // The evolved state has just changed, so the label is refreshed to offer the opposite
            // action.
            ChangeStateSinkaButton(_currentIndex);
        }));

        ChangeStateSinkaButton(_currentIndex);

        if (_dragInfoList == null)
        {
            _dragInfoList = new List<DragInfo>();
        }

        UIEventListener.Get(scrollColliderObj).onClick += delegate(GameObject GameObject)
        {
            // A tap on the collider stops any inertia.
            _currentSpeed = 0f;
        };

        UIEventListener.Get(scrollColliderObj).onDragStart += delegate(GameObject GameObject)
        {
            _dragInfoList.Clear();
            _dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));
        };

        UIEventListener.Get(scrollColliderObj).onDrag += delegate(GameObject g, Vector2 delta)
        {
            // Samples are added only while the direction holds; a reversal stops inertia, flips
            // the direction and starts a new sample run from this point.
            if (_isClockwise == (delta.x < 0))
            {
                _dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));
            }
            else
            {
                _currentSpeed = 0f;
                _isClockwise = !_isClockwise;
                _dragInfoList.Clear();
                _dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));
            }
        };

        UIEventListener.Get(scrollColliderObj).onDragEnd += delegate(GameObject GameObject)
        {
            _dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));

            var cnt = _dragInfoList.Count;
            var lastIndex = cnt - 1;

            _currentSpeed = 0f;

            float deltaTime;
            float deltaX;
            
            // Speed over the whole drag in world units per second, e.g. x from -0.5 to 0.1 over
            // 0.2 s gives 0.6 / 0.2 = 3, above the default 2.1; zero time or zero movement ends
            // with no inertia.
            deltaTime = Mathf.Abs(_dragInfoList[lastIndex].time - _dragInfoList[0].time);
            if (deltaTime <= float.Epsilon)
            {
                return;
            }
            deltaX = Mathf.Abs(_dragInfoList[lastIndex].posX - _dragInfoList[0].posX);
            if (deltaX <= float.Epsilon)
            {
                return;
            }

            var speed = deltaX / deltaTime;
            if (speed < DragSpeed)
            {
                return;
            }

            // With three or more samples, speed is measured again from the sample two before the
            // last, so only the end of the drag is checked against DragSpeed2.
            var secondLastIndex = 2;
            if (lastIndex >= secondLastIndex)
            {
                deltaTime = Mathf.Abs(_dragInfoList[lastIndex].time - _dragInfoList[lastIndex - secondLastIndex].time);
                if (deltaTime <= float.Epsilon)
                {
                    return;
                }
                deltaX = Mathf.Abs(_dragInfoList[lastIndex].posX - _dragInfoList[lastIndex - secondLastIndex].posX);
                if (deltaX <= float.Epsilon)
                {
                    return;
                }

                speed = deltaX / deltaTime;

                if (speed < DragSpeed2)
                {
                    return;
                }
            }

            // The last speed measured sets the inertia, e.g. 3 gives 22 * 3 * 0.1 = 6.6.
            _currentSpeed = InitialSpeed * speed * 0.1f;
            _currentDeceleration = DecelerationBase;
        };
    }

    bool IsAbleUpdate()
    {
        // Update waits until card creation, card loading and the card manager all allow movement.
        if (UIManager.GetInstance().getUIBase_CardManager().getCreateEndFlag() == false)
        {
            return false;
        }
        if (MyPageMenu.Instance.IsCardLoadFinish == false)
        {
            return false;
        }
        if (cardManager.canMyPageCardMove() == false)
        {
            return false;
        }
        return true;
    }


    private void Update()
    {
        if (IsAbleUpdate() == false)
        {
            return;
        }
        if (_isFirstUpdate)
        {
            _isFirstUpdate = false;

            // Passes 100 as the spring strength, so the first centering on the saved slot happens
            // quickly.
            ScrollCenterOn(_currentIndex, SCROLL_X_SIZE);

            return;
        }

        // Counts down the gap between scroll sounds.
        if (_soundTimer > 0)
        {
            _soundTimer -= Time.deltaTime;
        }

        if (_isOnEnable)
        {
            _isOnEnable = false;
            // Deferred from OnEnable so the button state is set only once update conditions are
            // met.
            ChangeStateSinkaButton(_currentIndex);
        }

        var pos = scroll.gameObject.transform.localPosition;

        var angleCountPerOne = -4000f;
        var angleCountPerLoop = angleCountPerOne / (360f);
        // 4000 scroll units per full turn gives -0.09 degrees per unit, e.g. pos.x -1000 gives 90
        // degrees.
        var circleAngle = pos.x / angleCountPerLoop;

        // Shifted by half a slot so the index switches at slot midpoints, then wrapped into
        // [-4000, 0): pos.x -250 gives -300 and index 3, pos.x 120 gives 70, then -3930 and index
        // 39.
        var x = pos.x - (SCROLL_X_SIZE / 2.0f);

        while (x >= 0)
        {
            x += angleCountPerOne;
        }

        while (x < angleCountPerOne)
        {
            x -= angleCountPerOne;
        }

        var index = (int) Mathf.Abs(x / SCROLL_X_SIZE);

        if (_oldIndex != index)
        {
            // The scroll sound plays at most once per 0.1 seconds and not during a screen fade.
            if ((UIManager.GetInstance().isFading() == false)
                && (_soundTimer <= 0f))
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_SCROLL);
                _soundTimer = 0.1f;
            }

            _currentIndex = index;
            _oldIndex = _currentIndex;
            cardManager.UpdateSelectCard();
            ChangeStateSinkaButton(_currentIndex);

            GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_MYPAGE_EVO_1);
        }

        // The holder is rotated and card transforms updated only when the angle has changed.
        if (_beforeCircleAngle != circleAngle)
        {
            _beforeCircleAngle = circleAngle;

            CardMainObj.transform.eulerAngles = new Vector3(0, circleAngle, 0);

            cardManager.SetCardTransform();
        }

        if (_currentSpeed > 0)
        {
            var deltaT = Time.deltaTime;
            // Deceleration grows each frame while speed drops, e.g. speed 6.6 at 0.02 s steps:
            // deceleration 3.7, speed 6.526, scroll step 6.526 * 0.02 / 10 ≈ 0.013.
            _currentDeceleration += DecelerationAdd * deltaT;
            _currentSpeed -= _currentDeceleration * deltaT;
            if (_currentSpeed > 0)
            {
                var rad = _currentSpeed * deltaT * (_isClockwise ? 1 : -1);
                rad /= 10f;
                scroll.Scroll(rad);
            }
            else
            {
                // When speed runs out, the view eases onto the current slot with spring strength
                // 1; speed is then not positive, so this runs once per flick.
                ScrollCenterOn(index, 1);
            }
        }
    }

    private void ChangeStateSinkaButton(int index)
    {
        // The button is hidden for cards that cannot evolve; otherwise its label offers evolve or
        // return depending on the current form.
        if (cardManager.isEvo(index) == false)
        {
            sinkaButton.gameObject.SetActive(false);
        }
        else
        {
            sinkaButton.gameObject.SetActive(true);

            if (cardManager.IsAfterEvolution(index))
            {
                labelSinkaButton.text = Data.SystemText.Get(LABEL_BUTTON_RETURN_TEXT);
            }
            else
            {
                labelSinkaButton.text = Data.SystemText.Get(LABEL_BUTTON_EVO_TEXT);
            }
        }
    }

    private void OnEnable()
    {
        _currentSpeed = 0f;
        // Stops inertia and defers the button refresh to the next allowed Update.
        _isOnEnable = true;

        cardManager.CardDetail.ResetAngleCardObj();

        // In display-only mode the drag collider is turned off, so no input reaches the handlers.
        scrollColliderObj.SetActive(IsForceActive == false);
    }

    void OnDisable()
    {
        if (cardManager.CardDetail.CardDetailWindow == null)
        {
            return;
        }

        cardManager.CardDetail.CardDetailWindow.HideDetail();
    }

    private void LoadCenterCardIndex()
    {
        _currentIndex = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.HOME_CENTER_CARD_INDEX);
    }

    public void SaveCenterCardIndex()
    {
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.HOME_CENTER_CARD_INDEX, _currentIndex);
    }

    public int getNowSelIndex()
    {
        return _currentIndex;
    }

    private Vector2 GetLastTouchPos()
    {
        // World position of the latest NGUI event, so drag samples share the camera's world units.
        return UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastEventPosition);
    }

    //他のカードが未所持の時に、カードを正しい位置に戻す為に、
    //親のUIScrollViewはそのままで、CenterOnで正しい値を代入してます
    //こうしないと、オンラインの際に、
    // 未所持が多くなった時に、カードが荒ぶるのです。
    private void ScrollCenterOn(int index)
    {
        scrollCenterOnChild.CenterOn(caharaTex[index].transform);
    }

    private void ScrollCenterOn(int index, float springStrength)
    {
        // The strength override lasts only for this CenterOn call; the previous value is put back
        // straight after.
        var originalSpringStrength = scrollCenterOnChild.springStrength;
        scrollCenterOnChild.springStrength = springStrength;

        scrollCenterOnChild.CenterOn(caharaTex[index].transform);
        scrollCenterOnChild.springStrength = originalSpringStrength;
    }
}
