/*
 * Fades the alpha of this object's panel or widget along an animation curve, from _from to _to
 * forward or back again in reverse. PlayForward or PlayReverse arms the tween and zeroes Timer.
 * Update then advances Timer, waits out _delayTime, samples the curve and writes the alpha. At the
 * curve's end it flips direction, restarts or stops, and stopping sets _isEnd so the next Update
 * fires _finishCallBack once.
 */
using UnityEngine;

public class UITweenAlpha : MonoBehaviour
{
    public delegate void FinishCallBack(UITweenAlpha in_FadeObject);

    public FinishCallBack _finishCallBack { get; set; }

    public AnimationCurve _curve;
    public bool _autoStart = false;
    public float _from = 0f;
    public float _to;
    public float _delayTime = 0f;
    public float _endTime;
    public bool _loop = false;
    public bool PingPong;
    /// <summary>
    /// Tweens whose Timer is copied during initialization, so this one starts in step with them.
    /// </summary>
    public UITweenAlpha[] LinkTargets;

    private UIPanel _panel = null;
    private UIWidget _uiWidget = null;
    private UIRect _rect;
    private bool _isPlay = false;
    private bool _isEnd = false;
    private float _value = 0.0f;
    private bool _isPlayFoward;
    private bool _initialized = false;
    public float Timer{ get; set; }

    void Awake()
    {
        if (!_initialized)
        {
            Initialize();
        }
    }

    /// <summary>
    /// Uses a UIPanel as the alpha target if there is one, else a UIWidget, and adds a UIWidget
    /// when the object has neither.
    /// </summary>
    void Initialize()
    {
        _initialized = true;
        _panel = this.gameObject.GetComponent<UIPanel>();
        if (_panel != null)
        {
            _rect = _panel;
        }
        else
        {
            _uiWidget = this.gameObject.GetComponent<UIWidget>();
            if (_uiWidget == null && _panel == null)
            {
                _uiWidget = this.gameObject.AddComponent<UIWidget>();
            }
            _rect = _uiWidget;
        }

        if (_autoStart)
        {
            PlayForward(true);
        }

        // Runs after autoStart's PlayForward has zeroed Timer, so the Timer of the first active
        // and enabled link target wins.
        if (LinkTargets != null)
        {
            for (int i = 0; i < LinkTargets.Length; i++)
            {
                if (LinkTargets[i].isActiveAndEnabled)
                {
                    this.Timer = LinkTargets[i].Timer;
                    break;
                }
            }
        }
    }

    void Update()
    {
        if (_isPlay)
        {
            this.Timer += Time.deltaTime;
            if (this.Timer >= _delayTime)
            {
                // ratio is the time past the delay divided by the last key's time times _endTime.
                // Example: last key at 1, _endTime 2, _delayTime 0.5 and Timer 1.5 give a ratio of
                // 0.5. It is then clamped to the last key time. In reverse the curve is sampled
                // from its end backwards.
                float ratio = (this.Timer - _delayTime) / (_curve.keys[_curve.length - 1].time * _endTime);
                ratio = Mathf.Min(_curve.keys[_curve.length - 1].time, ratio);

                if (_isPlayFoward)
                {
                    _value = _from + (_to - _from) * _curve.Evaluate(ratio);
                }
                else
                {
                    _value = _from + (_to - _from) * _curve.Evaluate(_curve.keys[_curve.length - 1].time - ratio);
                }

                _rect.alpha = _value;

                // Snaps alpha exactly to the end value of the current direction.
                if (ratio >= _curve.keys[_curve.length - 1].time)
                {
                    if (_isPlayFoward) _rect.alpha = _to;
                    else _rect.alpha = _from;

                    // PingPong takes precedence over _loop and never finishes, so the callback is
                    // not fired from here. Since Timer restarts at 0, the delay is waited out
                    // again each cycle.
                    if (PingPong)
                    {
                        this.Timer = 0;

                        if (_isPlayFoward)
                        {
                            _isPlayFoward = false;
                        }
                        else
                        {
                            _isPlayFoward = true;
                        }
                    }
                    else if (!_loop)
                    {
                        _isPlay = false;
                        _isEnd = true;
                    }
                    else
                    {
                        this.Timer = 0;
                    }
                }
            }
        }

        // Fires once per set of _isEnd, including when a Play call found the alpha already at its
        // target.
        if (_isEnd)
        {
            if (_finishCallBack != null)
            {
                _finishCallBack(this);
            }
            _isEnd = false;
        }
    }

    /// <summary>
    /// フェードをキャンセル。
    /// 【Note】: 明示的に指定したい場合はisFrom, isToのいずれかをtrueにする
    /// </summary>
    public void Cancel(bool isFrom = false, bool isTo = false)
    {
        // Stops without firing the callback. isFrom wins if both flags are true, and with neither
        // flag the alpha stays where it is.
        _isPlay = false;
        if (isFrom)
        {
            _rect.alpha = _from;
        }
        else if (isTo)
        {
            _rect.alpha = _to;
        }
    }

    /// <summary>
    /// アニメーション再生
    /// </summary>
    public void PlayForward(bool isReset = false)
    {
        // Ignored while the object itself is inactive or when no curve is assigned.
        if (gameObject.activeSelf == false)
        {
            return;
        }

        if (!_initialized)
        {
            Initialize();
        }

        if (_curve == null)
        {
            return;
        }

        _isPlayFoward = true;

        if (isReset)
        {
            _rect.alpha = _from;
        }

        if (!_loop)
        {
            // Without looping, a tween already at _to is not replayed. It only marks _isEnd, so
            // the callback still fires next frame.
            if ((_rect.alpha != _to) || isReset)//今のビューの状態がToでないこと、もしくはリセットがある場合
            {
                _isPlay = true;
                this.Timer = 0;
            }
            else
            {
                _isEnd = true;
            }
        }
        else
        {
            _isPlay = true;
            this.Timer = 0;
        }
    }

    public void PlayReverse(bool isReset = false)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        if (!_initialized)
        {
            Initialize();
        }

        if (_curve == null)
        {
            return;
        }

        // Mirror of PlayForward: a reset puts alpha at _to, and the no-replay check compares
        // against _from.
        _isPlayFoward = false;

        if (isReset)
        {
            _rect.alpha = _to;
        }

        if (!_loop)
        {
            //今のビューの状態がFromの状態出ないなら継続
            //或いはリセットが走っている場合
            if ((_rect.alpha != _from) || isReset)
            {
                _isPlay = true;
                this.Timer = 0;
            }
            else
            {
                //そうでないなら非再生状態
                _isEnd = true;
            }
        }
        else
        {
            _isPlay = true;
            this.Timer = 0;
        }
    }

    /// <summary>
    /// 強制的にアニメーションを完了させる
    /// </summary>
    public void End()
    {
        // Only a playing tween can be ended. The callback fires at once, and alpha is left where
        // it is rather than snapped.
        if(!_isPlay)
        {
            return;
        }
        
        _isPlay = false;
        if (_finishCallBack != null)
            _finishCallBack(this);
    }
}
