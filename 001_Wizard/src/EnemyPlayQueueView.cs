/*
 * Shows the enemy's played cards as a sequence of visual effects built on the shared play-queue
 * base. Outside recovery, both add methods first focus the card. They then either mark it ready to
 * resolve, or move it under the cut-in container, queue it and wait for it to arrive. The
 * overridden properties supply the enemy player object, the spin amount and the right-edge corners
 * that the base uses for the entry path.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 敵側のプレイキューをViewに反映するクラス
/// </summary>
public class EnemyPlayQueueView : PlayQueueViewBase
{
	public EnemyPlayQueueView(BattleCamera battleCamera) : base(battleCamera)
	{
	}

	/// <summary>
	/// The base is always called with keepLayer false. The reset to layer 10 happens here, and only
	/// when the caller did not ask to keep the layer.
	/// </summary>
	public override void RemoveCardFromView(BattleCardView cardViewToRemove, bool keepLayer = false)
	{
		base.RemoveCardFromView(cardViewToRemove, false);

		if (!keepLayer)
			MotionUtils.SetLayerAll(cardViewToRemove.GameObject, 10);
	}

	public override void ForceRemoveCardFromView(BattleCardView cardViewToRemove)
	{
		base.ForceRemoveCardFromView(cardViewToRemove);

		MotionUtils.SetLayerAll(cardViewToRemove.GameObject, 10);
	}

	public override Wizard.Battle.View.Vfx.VfxBase AddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue, bool isSelectTarget, bool isChoice)
	{
		// During recovery no sequence is built and the shared null effect is returned, so the card
		// is neither focused nor queued.
		if (BattleMgrBase.GetIns().IsRecovery)
			return NullVfx.GetInstance();

		var vfxPlayer = SequentialVfxPlayer.Create();

		// The played-card effect is shown on the enemy side only in admin-watch mode, and it runs
		// before the focus.
		if (GameMgr.GetIns().IsAdminWatch)
		{
			vfxPlayer.Register(
				InstantVfx.Create(() =>
				{
					PlayPlayedCardEffect(playedCardView);
				}));
		}

		// The instant variant passes 0 instead of 0.5 and never flags target selection.
		vfxPlayer.Register(new EnemySummonCardFocusVfx(playedCardView, 0.5f, isSelectTarget));

		if (IsCardPlayedInstantly(forceCardIntoPlayQueue))
		{
			// リスキープ時に実行される
			// キューを通らないのでその場でエフェクトを再生する
			// 即時発動のアタッカー、ifフラグ付き効果カードで、効果が発動しない場合もキューを通らないのでエフェクトを再生する
			vfxPlayer.Register(
				InstantVfx.Create(() =>
				{
					playedCardView._isCardQueuedToBePlayed = true;
				}));
		}
		else
		{
			vfxPlayer.Register(
				InstantVfx.Create(() =>
				{
					// The wrap object is hidden while the card is reparented under the cut-in
					// container and moved to layer 31, then shown again.
					playedCardView.CardWrapObject.SetActive(false);
					playedCardView.Transform.parent = BattleMgrBase.GetIns().CutInContainer.transform;
					MotionUtils.SetLayerAll(playedCardView.GameObject, 31);
					playedCardView.CardWrapObject.SetActive(true);
				}));

			vfxPlayer.Register(
				InstantVfx.Create(() =>
				{
					// Queueing is deferred until the sequence reaches this step, after the focus
					// and reparenting, whereas the player side queues while building the sequence.
					AddCardToQueue(playedCardView);
				}));

			// The sequence ends only once the card has reached its queue position.
			vfxPlayer.Register(WaitUntilCardIsInQueueVfx(playedCardView));
		}

		return vfxPlayer;
	}

	/// <summary>
	/// Builds the same sequence as the normal add, but with no admin-watch effect, a zero focus
	/// value and no target selection.
	/// </summary>
	public override Wizard.Battle.View.Vfx.VfxBase InstantAddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue)
	{
		if (BattleMgrBase.GetIns().IsRecovery)
			return NullVfx.GetInstance();

		var vfxPlayer = SequentialVfxPlayer.Create();

		vfxPlayer.Register(new EnemySummonCardFocusVfx(playedCardView, 0f, false));

		if (IsCardPlayedInstantly(forceCardIntoPlayQueue))
		{
			// リスキープ時に実行される
			// キューを通らないのでその場でエフェクトを再生する
			// 即時発動のアタッカー、ifフラグ付き効果カードで、効果が発動しない場合もキューを通らないのでエフェクトを再生する
			vfxPlayer.Register(
				InstantVfx.Create(() =>
				{
					playedCardView._isCardQueuedToBePlayed = true;
				}));
		}
		else
		{
			vfxPlayer.Register(
				InstantVfx.Create(() =>
				{
					playedCardView.CardWrapObject.SetActive(false);
					playedCardView.Transform.parent = BattleMgrBase.GetIns().CutInContainer.transform;
					MotionUtils.SetLayerAll(playedCardView.GameObject, 31);
					playedCardView.CardWrapObject.SetActive(true);
				}));

			vfxPlayer.Register(
				InstantVfx.Create(() =>
				{
					AddCardToQueue(playedCardView);
				}));

			vfxPlayer.Register(WaitUntilCardIsInQueueVfx(playedCardView));
		}

		return vfxPlayer;
	}

	protected override BattlePlayerBase BattlePlayerBase => BattleMgrBase.GetIns().BattleEnemy;
	// 右から下に入ってくる
	protected override float RotationAmount => -1 * -360;
	
	/// <summary>
	/// Both corners lie on the right screen edge, and the player side mirrors them on the left
	/// edge.
	/// </summary>
	protected override Vector3 ScreenTopCornerPosition => new Vector3(Screen.width, Screen.height, 1.35f);
	protected override Vector3 ScreenBottomCornerPosition => new Vector3(Screen.width, 0f, 1.55f);
	
	/// <summary>
	/// Shifts the top corner 220 to the left and down by the aspect-weighted terms; the player side
	/// uses the same y terms with a positive x.
	/// </summary>
	protected override Vector3 GetScreenTopCornerOffset(float aspectRatio)
	{
		return new Vector3(
			-220f,
			-200f * CalculateAspectRatioMultiplier(aspectRatio) -
			50f * CalculateInverseAspectRatioMultiplier(aspectRatio),
			0);
	}
	
	/// <summary>
	/// Shifts the bottom corner 140 to the left and up by 50 times the sum of both aspect
	/// multipliers.
	/// </summary>
	protected override Vector3 GetScreenBottomCornerOffset(float aspectRatio)
	{
		return new Vector3(
			-140f,
			50f * CalculateInverseAspectRatioMultiplier(aspectRatio) +
			50f * CalculateAspectRatioMultiplier(aspectRatio),
			0);
	}
}
