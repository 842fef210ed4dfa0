/*
 * Runs the emotion picker. Start loads resources and shows the icon buttons. Each Update finds the
 * icon under the pointer, or the keyboard focus, and shows that icon's message; after a second
 * with nothing ever focused, it shows a no-selection hint. End plays the chosen emotion and hides
 * the buttons and messages. Every effect is registered as immediate vfx on the emotion VfxMgr,
 * while the return values stay NullVfx. Touch mode ends on release, and keyboard mode ends once
 * KeyboardChangeFocusIcon sets _isKeyboardEnter.
 */
using UnityEngine;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.View.Vfx;
using Cute;
using System.Collections.Generic;

namespace Wizard.Battle.Touch
{
    public class EmotionTouchProcessor : ITouchProcessor
    {
        /// <summary>
        /// Seconds of unfocused time, compared against _focusWaitTime, before the no-selection hint
        /// appears.
        /// </summary>
        private const float SUPPORT_MESSAGE_TIME = 1.0f;

        /// <summary>
        /// Raised from End only when an icon was chosen. The empty default delegate lets it be
        /// invoked without a null check.
        /// </summary>
        public event System.Action OnEmotion = delegate { };

        private readonly IPlayerEmotion _emotion;

        private readonly Resource.IBattleResourceMgr _resourceMgr;
        private GameObject _focusIconObject;
        /// <summary>
        /// Cleared the first time any icon is focused, after which the no-selection hint is never
        /// shown again.
        /// </summary>
        private bool _notFocusYet = true;
        /// <summary>
        /// Adds dt on each unfocused frame and is never reset. At 0.016 per frame it reaches 1.0
        /// after about 63 unfocused frames, and from then on stays past the threshold.
        /// </summary>
        private float _focusWaitTime;
        private InputMgr _inputMgr;

        private VfxMgr _emotionVfxMgr;

        private NetworkTouchControl _networkTouchControl;


        // Key Board
        private bool _isKeyboard;
        /// <summary>
        /// Index into _iconList that KeyboardChangeFocusIcon wraps at both ends.
        /// </summary>
        private int _keyboardFocusNumber;
        private GameObject _keyboardFocusObject;
        private bool _isKeyboardEnter;
        /// <summary>
        /// Built from IconObjects on the first keyboard update. Its Count bounds the focus index.
        /// </summary>
        private List<GameObject> _iconList;

        public EmotionTouchProcessor(
            IPlayerEmotion emotion,
            Resource.IBattleResourceMgr resourceMgr,
            TouchControl touchControl,
            InputMgr inputMgr,
            VfxMgr emotionVfxMgr,
            bool isKeyboard = false)
        {
            _emotion = emotion;
            _resourceMgr = resourceMgr;
            _inputMgr = inputMgr;
            _emotionVfxMgr = emotionVfxMgr;

            _isKeyboard = isKeyboard;
        }

        public virtual VfxBase Start()
        {
            var vfx = SequentialVfxPlayer.Create(new[]
            {
                _emotion.LoadResource(),
                _emotion.ShowButtons(),
            });

            _emotionVfxMgr.RegisterImmediateVfx(vfx);
            return NullVfx.GetInstance();
        }

        public virtual VfxBase Update(float dt, Camera camera)
        {
            // The pointer hit test runs every frame, even in keyboard mode, where a non-null
            // keyboard focus overrides it.
            _focusIconObject = TouchControl.FindTouchPositionObject(_emotion.IconObjects, camera);

            if (_isKeyboard)
            {
                KeyboardChangeFocusIcon();
                if (_keyboardFocusObject != null)
                {
                    _focusIconObject = _keyboardFocusObject;
                }
            }

            if (_focusIconObject == null)
            {
                _focusWaitTime += dt;

                // While nothing has ever been focused, the hint is registered on every frame past
                // one second. Otherwise the messages are hidden and all icons are unfocused.
                if (_focusWaitTime >= SUPPORT_MESSAGE_TIME && _notFocusYet)
                {
                    var vfx = new EmotionShowNoSelectedMessageVfx();
                    _emotionVfxMgr.RegisterImmediateVfx(vfx);
                }
                else
                {
                    var vfx = ParallelVfxPlayer.Create(
                        new EmotionHideMessageVfx(_resourceMgr),
                        new EmotionHideNoSelectedMessageVfx(),
                        InstantVfx.Create(() => _emotion.FocusIcon(_focusIconObject)),
                        InstantVfx.Create(_emotion.UnfocusAllIcons)
                    );

                    _emotionVfxMgr.RegisterImmediateVfx(vfx);
                }

                return NullVfx.GetInstance();
            }
            else
            {
                // Any focus, even briefly, turns off the no-selection hint for the rest of this
                // picker.
                _notFocusYet = false;
                var vfx = ParallelVfxPlayer.Create(
                    new EmotionShowMessageVfx(_emotion.GetVoiceTextFromIconObject(_focusIconObject)),
                    InstantVfx.Create(() => _emotion.FocusIcon(_focusIconObject))
                );
                _emotionVfxMgr.RegisterImmediateVfx(vfx);
            }

            return NullVfx.GetInstance();
        }

        public virtual VfxWith<ITouchProcessor> End()
        {
            VfxBase vfx = NullVfx.GetInstance();
            if (_isKeyboard)
            {
                // In keyboard mode only the keyboard focus counts, so a pointer hit is discarded.
                // The focus is null after a cancel.
                _focusIconObject = _keyboardFocusObject;
            }
            if (_focusIconObject != null)
            {
                OnEmotion();
                vfx = _emotion.PlayEmotionFromIconObject(_focusIconObject);
            }

            _emotion.CancelShowButtons();
            var buttonsVfx = ParallelVfxPlayer.Create();
            buttonsVfx.Register(vfx);
            // HideButtons receives the chosen icon when there is one.
            VfxBase spriteSwitchVfx = _focusIconObject != null ? _emotion.HideButtons(_focusIconObject) : _emotion.HideButtons();
            buttonsVfx.Register(spriteSwitchVfx);

            buttonsVfx.Register(new EmotionHideMessageVfx(_resourceMgr));
            buttonsVfx.Register(new EmotionHideNoSelectedMessageVfx());

            if (_focusIconObject != null && _isKeyboard)
            {
                // Part of the registered vfx, so InputMgr's keyboard emotion wait time is set to
                // 1.6 only when the sequence plays after a keyboard choice.
                buttonsVfx.Register(InstantVfx.Create(() => _inputMgr.SetKeyboardEmotionWaitTime(1.6f)));
            }

            _emotionVfxMgr.RegisterImmediateVfx(buttonsVfx);

            return new VfxWith<ITouchProcessor>(NullVfx.GetInstance());
        }

        public virtual bool CheckIsEnd()
        {
            if (_isKeyboard)
            {
                return _isKeyboardEnter;
            }

            return !_inputMgr.IsPress();
        }

        public void KeyboardChangeFocusIcon()
        {
            // The battle menu key or any open dialog closes the picker with nothing selected.
            if (_inputMgr.IsKeyboardBattleMenu() || UIManager.GetInstance().NowOpenDialog != null)
            {
                _isKeyboardEnter = true;
                _keyboardFocusObject = null;
                return;
            }

            var icongObject = _emotion.IconObjects;
            if (icongObject == null)
                return;

            if (_iconList == null)
            {
                _iconList = new List<GameObject>(icongObject);
            }

            // Pressing right and left in the same frame cancels out.
            if (_inputMgr.IsKeyboardRightArrow())
                _keyboardFocusNumber++;
            if (_inputMgr.IsKeyboardLeftArrow())
                _keyboardFocusNumber--;

            // Enter returns before the wrap and before _keyboardFocusObject is updated, so an
            // arrow pressed in the same frame does not change the choice.
            if (_inputMgr.IsKeyboardEnter())
            {
                _isKeyboardEnter = true;
                return;
            }
            else if (_inputMgr.IsKeyboardCancel() || _inputMgr.IsKeyboardEmotion() || (_inputMgr.IsDown() && _focusIconObject == null))
            {
                _isKeyboardEnter = true;
                _keyboardFocusObject = null;
                return;
            }

            // Wraps around: with 4 icons, -1 becomes 3 and 4 becomes 0. On the first keyboard
            // frame with no key pressed, index 0 focuses the first icon.
            if (_keyboardFocusNumber < 0)
                _keyboardFocusNumber = _iconList.Count - 1;
            else if (_keyboardFocusNumber >= _iconList.Count)
                _keyboardFocusNumber = 0;

            _keyboardFocusObject = _iconList[_keyboardFocusNumber];
        }
    }
}
