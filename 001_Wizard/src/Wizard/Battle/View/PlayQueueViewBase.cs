/*
 * Lays out played cards in a column between two screen corners given by the subclass, each shifted
 * per aspect ratio through the subclass's offset methods. AddCardToQueue appends a view, moves
 * every queued card to its slot and starts a coroutine that flags the view as queued once the move
 * time has passed; WaitUntilCardIsInQueueVfx waits on that flag. Normal removal takes a view out
 * and moves the rest with a tween. Forced removal stops the pending coroutine, sets the flag so no
 * waiter is left hanging, and places the rest at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	/// <summary>
	/// プレイキュー(使ったカードの効果が順に処理されるのを待つ列)の表示。
	/// 使われたカードは画面の角に下から上へ並び、処理されると列から外れる。
	/// </summary>
	public abstract class PlayQueueViewBase
	{
		/// <summary>キューに入ったカードが並びに着くまでの時間</summary>
		public const float REARRANGE_TIME = 0.3f;
		/// <summary>早送り時に並びに着くまでの時間</summary>
		public const float ACCELERATE_REARRANGE_TIME = 0.1f;

		/// <summary>並べる最大の段数(これ以上は一番上の段に重ねる)</summary>
		private const int QUEUE_SLOT_MAX = 5;
		/// <summary>
		/// These two ratios bound the interpolation below: 4:3 maps to 0 and 16:9 maps to 1.
		/// </summary>
		private const float ASPECT_RATIO_NARROW = 4f / 3f;
		private const float ASPECT_RATIO_WIDE = 16f / 9f;

		protected readonly BattleCamera _battleCamera;
		private readonly List<BattleCardView> _queue = new List<BattleCardView>();

		protected PlayQueueViewBase(BattleCamera battleCamera)
		{
			_battleCamera = battleCamera;
		}

		protected PlayQueueViewBase()
		{
		}

		protected abstract BattlePlayerBase BattlePlayerBase { get; }
		/// <summary>列に入る時の回転量(度)</summary>
		protected abstract float RotationAmount { get; }
		/// <summary>列の上端の画面座標(zはカメラからの距離)</summary>
		protected abstract Vector3 ScreenTopCornerPosition { get; }
		/// <summary>列の下端の画面座標(zはカメラからの距離)</summary>
		protected abstract Vector3 ScreenBottomCornerPosition { get; }
		protected abstract Vector3 GetScreenTopCornerOffset(float aspectRatio);
		protected abstract Vector3 GetScreenBottomCornerOffset(float aspectRatio);

		public abstract VfxBase AddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue, bool isSelectTarget, bool isChoice);

		public abstract VfxBase InstantAddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue);

		public int QueueCount()
		{
			return _queue.Count;
		}

		public bool IsCardInQueue(BattleCardView cardView)
		{
			return _queue.Contains(cardView);
		}

		/// <summary>列を通さずその場で処理するか。列が空で、列に入れる指定が無い時</summary>
		protected virtual bool IsCardPlayedInstantly(bool forceCardIntoPlayQueue)
		{
			return !forceCardIntoPlayQueue && _queue.Count == 0;
		}

		/// <summary>画面の横長さが4:3から16:9のどこにあるか(0〜1)</summary>
		protected float CalculateAspectRatioMultiplier(float aspectRatio)
		{
			// Example: 16:10 is 1.6, so (1.6 - 1.333) / (1.778 - 1.333) = 0.267 / 0.444 = 0.6;
			// screens narrower than 4:3 give 0 and wider than 16:9 give 1.
			return Mathf.Clamp01((aspectRatio - ASPECT_RATIO_NARROW) / (ASPECT_RATIO_WIDE - ASPECT_RATIO_NARROW));
		}

		protected float CalculateInverseAspectRatioMultiplier(float aspectRatio)
		{
			// For the 16:10 example this is 1 - 0.6 = 0.4.
			return 1f - CalculateAspectRatioMultiplier(aspectRatio);
		}

		/// <summary>使われたカードの演出</summary>
		protected void PlayPlayedCardEffect(BattleCardView playedCardView)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_SET_1, playedCardView.Transform.position);
		}

		/// <summary>カードを列の最後に入れ、列の位置へ動かす。着いたら処理待ちになる</summary>
		protected void AddCardToQueue(BattleCardView playedCardView)
		{
			playedCardView._hasCardEnteredPlayQueue = true;
			_queue.Add(playedCardView);
			// The whole queue is laid out again, so the new card heads for the slot of the last
			// index while the others are sent to their own slots.
			Rearrange(REARRANGE_TIME);
			iTween.RotateAdd(playedCardView.GameObject, iTween.Hash("z", RotationAmount, "time", REARRANGE_TIME, "easetype", iTween.EaseType.easeOutQuad));
			// The coroutine handle is kept on the view so ForceRemoveCardFromView can stop it
			// before it fires.
			playedCardView._waitUntilCardIsInQueueCoroutine = BattleCoroutine.GetInstance().StartCoroutine(WaitArrival(playedCardView, REARRANGE_TIME));
		}

		private IEnumerator WaitArrival(BattleCardView cardView, float time)
		{
			yield return new WaitForSeconds(time);
			// The flag is set only after the full move time, so WaitUntilCardIsInQueueVfx keeps
			// waiting until the card has arrived.
			cardView._isCardQueuedToBePlayed = true;
			cardView._waitUntilCardIsInQueueCoroutine = null;
		}

		/// <summary>カードが列に着くまで待つ演出</summary>
		protected VfxBase WaitUntilCardIsInQueueVfx(BattleCardView playedCardView)
		{
			return WaitEventVfx.Create(() => playedCardView._isCardQueuedToBePlayed);
		}

		/// <summary>処理されたカードを列から外す。破棄するカード(doesDestroy)でなければ手札のレイヤーに戻す</summary>
		public virtual void RemoveCardFromView(BattleCardView cardViewToRemove, bool doesDestroy = false)
		{
			// A view that is not in the queue returns here, with no layer change and no new
			// layout.
			if (!_queue.Remove(cardViewToRemove))
			{
				return;
			}
			if (!doesDestroy)
			{
				// A card about to be destroyed keeps its layer; any other goes back to the
				// hand-card layer.
				MotionUtils.SetLayerAll(cardViewToRemove.GameObject, (int)Layer.HandCard);
			}
			Rearrange(REARRANGE_TIME);
		}

		/// <summary>演出を待たずに列から外す</summary>
		public virtual void ForceRemoveCardFromView(BattleCardView cardViewToRemove)
		{
			if (cardViewToRemove._waitUntilCardIsInQueueCoroutine != null)
			{
				BattleCoroutine.GetInstance().StopCoroutine(cardViewToRemove._waitUntilCardIsInQueueCoroutine);
				cardViewToRemove._waitUntilCardIsInQueueCoroutine = null;
			}
			// Setting the flag here lets any WaitUntilCardIsInQueueVfx on this view finish, even
			// though the coroutine that would have set it was stopped.
			cardViewToRemove._isCardQueuedToBePlayed = true;
			_queue.Remove(cardViewToRemove);
			// A time of zero makes Rearrange set positions directly instead of tweening.
			Rearrange(0f);
		}

		public void ForceClearPlayQueue()
		{
			// The loop runs over a copy because ForceRemoveCardFromView removes from _queue while
			// it runs.
			foreach (BattleCardView cardView in _queue.ToArray())
			{
				ForceRemoveCardFromView(cardView);
			}
		}

		/// <summary>列のカードを下の段から順に置き直す</summary>
		private void Rearrange(float time)
		{
			// Without a camera, as after the parameterless constructor, no card is moved, though
			// the queue list itself still changes.
			if (_battleCamera == null)
			{
				return;
			}
			float aspectRatio = GameMgr.GetIns().ScreenAspect;
			Camera camera = _battleCamera.Camera;
			Vector3 bottom = camera.ScreenToWorldPoint(ScreenBottomCornerPosition + GetScreenBottomCornerOffset(aspectRatio));
			Vector3 top = camera.ScreenToWorldPoint(ScreenTopCornerPosition + GetScreenTopCornerOffset(aspectRatio));
			for (int i = 0; i < _queue.Count; i++)
			{
				// With QUEUE_SLOT_MAX at 5 the divisor is 4: index 0 gives 0 (bottom), index 2
				// gives 0.5, and index 4 and above give 1, so the fifth and later cards all stack
				// at the top position.
				float rate = (float)Mathf.Min(i, QUEUE_SLOT_MAX - 1) / (QUEUE_SLOT_MAX - 1);
				GameObject card = _queue[i].GameObject;
				Vector3 position = Vector3.Lerp(bottom, top, rate);
				if (time <= 0f)
				{
					card.transform.position = position;
					continue;
				}
				iTween.MoveTo(card, iTween.Hash("position", position, "time", time, "easetype", iTween.EaseType.easeOutQuad));
			}
		}
	}
}
