/*
 * Slides the chat input UI between two serialized local positions. ToggleStateAndStartAnimation
 * and StartCloseAnimation only set an OPENING or CLOSING state, reset the timer and store a
 * callback. Update then lerps the target each frame until the animation time is reached, settles
 * on OPENED or CLOSED, and fires the stored callback once. IsOpen, OpenHeight and AnimationTime
 * let the chat log shrink its clip height in step with the slide.
 */
using System;
using Cute;
using UnityEngine;
using Cute;

namespace Wizard
{
	/// <summary>
	/// ギルドチャットの入力UIの開閉アニメーション
	/// Moves the target between its closed and opened local positions over the animation time.
	/// </summary>
	public class GuildChatOpenCloseAnimation : MonoBehaviour
	{
		public enum eState
		{
			CLOSED,
			OPENING,
			OPENED,
			CLOSING,
		}

		[SerializeField]
		private Transform _target;
		[SerializeField]
		private Vector3 _closedPosition;
		[SerializeField]
		private Vector3 _openedPosition;
		[SerializeField]
		private float _animationTime = 0.2f;

		private float _elapsedTime;
		private Action _onAnimationEnd;

		public eState State { get; private set; }

		/// <summary>
		/// 開いている (開きかけを含む) か
		/// </summary>
		public bool IsOpen
		{
			// OPENING counts as open, so a toggle while opening starts CLOSING, and Update then
			// lerps from the opened position with the timer reset.
			get { return State == eState.OPENING || State == eState.OPENED; }
		}

		/// <summary>
		/// 開いた時と閉じた時の高さの差 (ログ表示を縮める量)
		/// </summary>
		public float OpenHeight
		{
			// The height is the same whichever way round the positions lie: opened y 120 and
			// closed y -80 give 200.
			get { return Mathf.Abs(_openedPosition.y - _closedPosition.y); }
		}

		public float AnimationTime
		{
			get { return _animationTime; }
		}

		public void Init(bool isOpen)
		{
			State = isOpen ? eState.OPENED : eState.CLOSED;
			_target.localPosition = isOpen ? _openedPosition : _closedPosition;
			// Drops any callback still pending from an earlier animation; no slide runs because
			// the state is already settled.
			_onAnimationEnd = null;
		}

		public void ToggleStateAndStartAnimation()
		{
			if (IsOpen)
			{
				StartCloseAnimation(null);
			}
			else
			{
				StartAnimation(eState.OPENING, null);
			}
		}

		public void StartCloseAnimation(Action onAnimationEnd)
		{
			StartAnimation(eState.CLOSING, onAnimationEnd);
		}

		private void StartAnimation(eState state, Action onAnimationEnd)
		{
			State = state;
			_elapsedTime = 0f;
			_onAnimationEnd = onAnimationEnd;
		}

		private void Update()
		{
			if (State != eState.OPENING && State != eState.CLOSING)
			{
				return;
			}

			_elapsedTime += Time.deltaTime;
			// A zero animation time gives a rate of 1, so the slide ends on its first frame.
			float rate = _animationTime > 0f ? Mathf.Clamp01(_elapsedTime / _animationTime) : 1f;
			bool isOpening = State == eState.OPENING;
			_target.localPosition = Vector3.Lerp(isOpening ? _closedPosition : _openedPosition, isOpening ? _openedPosition : _closedPosition, rate);
			if (rate < 1f)
			{
				return;
			}

			State = isOpening ? eState.OPENED : eState.CLOSED;
			// The callback is cleared before it is called, so a callback that starts a new
			// animation keeps the callback it passes.
			var onAnimationEnd = _onAnimationEnd;
			_onAnimationEnd = null;
			onAnimationEnd.Call();
		}
	}
}
