/*
 * Turns the left mouse button into one per-frame state, moving NONE, DOWN, PRESS, UP, driven by a
 * single Update call each frame. Update also latches one-frame flags for moved, click and double
 * click. A press that strays farther than DRAG_DISTANCE from where it went down counts as a drag,
 * and its release then reports no click. Keyboard checks read Unity's key-down directly, gated by
 * the static KeyboardControl setting and the input-enable flag.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// タッチ(マウス)とキーボードの入力をフレームごとにまとめる。GameMgr.Updateから毎フレーム呼ばれる。
	/// 押した瞬間(Down)、押している間(Press)、離した瞬間(Up)、何もしていない(None)を返す。
	/// </summary>
	public class InputMgr
	{
		private enum State
		{
			NONE,
			DOWN,
			PRESS,
			UP,
		}

		/// <summary>ドラッグとみなす移動量(ピクセル)</summary>
		private const float DRAG_DISTANCE = 10f;
		/// <summary>手札からのプレイとみなすドラッグ量(ピクセル)</summary>
		private const float DRAG_DISTANCE_HAND_PLAY = 80f;
		/// <summary>場のカードの操作とみなすドラッグ量(ピクセル)</summary>
		private const float DRAG_DISTANCE_IN_PLAY = 30f;
		/// <summary>ダブルクリックとみなす間隔(秒)</summary>
		private const float DOUBLE_CLICK_TIME = 0.3f;
		private const string KEY_EMOTION = "e";
		private const string KEY_BATTLE_MENU = "m";

		/// <summary>設定:マウス操作</summary>
		public static bool MouseControl = true;
		/// <summary>設定:キーボード操作</summary>
		public static bool KeyboardControl = true;
		/// <summary>設定:キーボードでの進化</summary>
		public static bool KeyboardControlEvolution = true;
		/// <summary>設定:スペースキーでのターン終了</summary>
		public static bool KeyboardControlSpace = true;

		/// <summary>戻る(Escape)キーを受け付けるか</summary>
		public bool isBackKeyEnable = true;

		private State _state = State.NONE;
		private bool _isInputEnable = true;
		private int _layerMask = -1;
		private Vector3 _pos;
		private Vector3 _downPos;
		private bool _isDownMoved;
		private bool _isClick;
		private bool _isDoubleClick;
		private float _lastClickTime = -1f;
		private float _keyboardEmotionWaitTime;

		/// <summary>押してから一度でもドラッグ量を超えたか</summary>
		public bool WentOverDrag { get; private set; }

		public void Update()
		{
			// The one-frame flags are reset first, so each stays true only for the frame that set
			// it.
			_isClick = false;
			_isDoubleClick = false;
			_isDownMoved = false;
			// The emote wait counts down even while input is disabled.
			if (_keyboardEmotionWaitTime > 0f)
			{
				_keyboardEmotionWaitTime -= Time.deltaTime;
			}
			if (!_isInputEnable)
			{
				// Forcing NONE means a button still held when input returns is taken as a fresh
				// DOWN on the next frame.
				_state = State.NONE;
				return;
			}

			Vector3 mouse = Input.mousePosition;
			bool isButton = Input.GetMouseButton(0);
			switch (_state)
			{
				case State.NONE:
				case State.UP:
					// A button already held counts as going down, not only a down event seen this
					// frame.
					if (isButton || Input.GetMouseButtonDown(0))
					{
						_state = State.DOWN;
						_downPos = mouse;
						// The drag flag belongs to one press, so it is reset at each new down.
						WentOverDrag = false;
					}
					else
					{
						_state = State.NONE;
					}
					break;
				case State.DOWN:
				case State.PRESS:
					if (isButton)
					{
						_state = State.PRESS;
						// Compared with the previous frame's position, since _pos is updated only
						// at the end of Update.
						if (mouse != _pos)
						{
							_isDownMoved = true;
						}
						// Measured from the down position, not per frame. From a down at
						// (100,100), a move to (106,108) is exactly 10 and is still not a drag,
						// because the test is strict.
						if (Vector3.Distance(mouse, _downPos) > DRAG_DISTANCE)
						{
							WentOverDrag = true;
						}
					}
					else
					{
						_state = State.UP;
						if (!WentOverDrag)
						{
							_isClick = true;
							float now = Time.realtimeSinceStartup;
							// Clicks at 5.00 and 5.25 seconds are 0.25 apart, which is at most
							// 0.3, so the second is a double click. The stored time then becomes
							// -1, so a third click at 5.40 starts over instead of making another
							// double. The real time is used, so time scale does not change it.
							_isDoubleClick = _lastClickTime >= 0f && now - _lastClickTime <= DOUBLE_CLICK_TIME;
							_lastClickTime = _isDoubleClick ? -1f : now;
						}
					}
					break;
			}
			_pos = mouse;
		}

		public Vector3 GetPos()
		{
			return _pos;
		}

		public void SetInputEnable(bool isEnable)
		{
			_isInputEnable = isEnable;
		}

		/// <summary>タッチ判定に使うレイヤー</summary>
		public void SetLayerMask(int layerMask)
		{
			_layerMask = layerMask;
		}

		public bool IsNone()
		{
			return _state == State.NONE;
		}

		public bool IsDown()
		{
			return _state == State.DOWN;
		}

		public bool IsPress()
		{
			// DOWN counts as pressed, so the first frame of a press reports both IsDown and
			// IsPress.
			return _state == State.DOWN || _state == State.PRESS;
		}

		public bool IsUp()
		{
			return _state == State.UP;
		}

		/// <summary>押したまま動かしたフレームか</summary>
		public bool IsDownMoved()
		{
			return _isDownMoved;
		}

		/// <summary>ドラッグせずに離したフレームか</summary>
		public bool IsClick()
		{
			return _isClick;
		}

		public bool IsDoubleClick()
		{
			return _isDoubleClick;
		}

		/// <summary>どれかのマウスボタンが押されているか</summary>
		public bool IsAnyMouse()
		{
			return Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2);
		}

		public bool IsOverDragDistanceHandPlay()
		{
			return IsOverDragDistanceHandPlay(_downPos);
		}

		/// <summary>startからのドラッグ量が手札プレイの距離を超えたか</summary>
		public bool IsOverDragDistanceHandPlay(Vector3 start)
		{
			// Uses the position from the last Update, so a move that is exactly 80 px does not
			// count as a hand play.
			return Vector3.Distance(_pos, start) > DRAG_DISTANCE_HAND_PLAY;
		}

		public bool IsOverDragDistanceInPlay()
		{
			return Vector3.Distance(_pos, _downPos) > DRAG_DISTANCE_IN_PLAY;
		}

		private bool IsKeyboardDown(KeyCode key)
		{
			return KeyboardControl && _isInputEnable && Input.GetKeyDown(key);
		}

		public bool IsKeyboardEnter()
		{
			return IsKeyboardDown(KeyCode.Return);
		}

		public bool IsKeyboardCancel()
		{
			return IsKeyboardDown(KeyCode.Escape);
		}

		public bool IsKeyboardLeftArrow()
		{
			return IsKeyboardDown(KeyCode.LeftArrow);
		}

		public bool IsKeyboardRightArrow()
		{
			return IsKeyboardDown(KeyCode.RightArrow);
		}

		public bool IsKeyboardBattleMenu()
		{
			return KeyboardControl && _isInputEnable && Input.GetKeyDown(KEY_BATTLE_MENU);
		}

		/// <summary>エモートのキー。待ち時間の間は受け付けない</summary>
		public bool IsKeyboardEmotion()
		{
			return KeyboardControl && _isInputEnable && _keyboardEmotionWaitTime <= 0f && Input.GetKeyDown(KEY_EMOTION);
		}

		public void SetKeyboardEmotionWaitTime(float time)
		{
			_keyboardEmotionWaitTime = time;
		}
	}
}
