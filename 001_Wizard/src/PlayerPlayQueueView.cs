/*
 * Shows the local player's played cards as visual effect sequences built on the shared play-queue
 * base. Outside recovery, each sequence first resets the card to the battle rotation. A card
 * played instantly is then focused with a spin and marked ready to resolve. Any other card is
 * queued at once, and the sequence waits for it to arrive. The properties supply the left-edge
 * corners and offsets used for the entry path.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard;

/// <summary>
/// プレイヤーのプレイキューを画面に反映するクラス
/// </summary>
public class PlayerPlayQueueView : PlayQueueViewBase
{
	public PlayerPlayQueueView(BattleCamera battleCamera) : base(battleCamera)
	{
	}
	
	/// <summary>
	/// Instant play also requires the effect manager to have finished, so while other effects are
	/// running the card goes through the queue.
	/// </summary>
	protected override bool IsCardPlayedInstantly(bool forceCardIntoPlayQueue)
	{
		return base.IsCardPlayedInstantly(forceCardIntoPlayQueue) && BattleMgrBase.GetIns().VfxMgr.IsEnd;
	}

	public override Wizard.Battle.View.Vfx.VfxBase AddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue, bool isSelectTarget, bool isChoice)
	{
		var vfxPlayer = SequentialVfxPlayer.Create();

		// リカバリ時は効果音・VFXは再生しない
		if (!BattleMgrBase.GetIns().IsRecovery)
		{
			vfxPlayer.Register(
				InstantVfx.Create(() =>
				{
					playedCardView.Transform.rotation = Quaternion.Euler(Global.CARD_BATTLE_ROTATION);
					PlayPlayedCardEffect(playedCardView);
				}));
		}

		// A choice card also skips the queue here, even when the instant check fails; the instant
		// variant has no such case.
		if (IsCardPlayedInstantly(forceCardIntoPlayQueue) || isChoice)
		{
			// リスキープ時に実行される
			// キューを通らないのでその場でエフェクトを再生する
			// 即時発動のアタッカー、ifフラグ付き効果カードで、効果が発動しない場合もキューを通らないのでエフェクトを再生する
			iTween.Stop(playedCardView.GameObject);

			vfxPlayer.Register(new PlayerSummonCardFocusVfx(playedCardView, RotationAmount, 0.5f));
			vfxPlayer.Register(
				InstantVfx.Create(() =>
				{
					playedCardView._isCardQueuedToBePlayed = true;
				}));
		}
		else
		{
			// Queueing happens now, while the sequence is being built rather than when it plays;
			// only the wait is deferred.
			playedCardView.SetCutInLayerNormalObject();
			AddCardToQueue(playedCardView);
			vfxPlayer.Register(WaitUntilCardIsInQueueVfx(playedCardView));
		}

		return vfxPlayer;
	}

	public override Wizard.Battle.View.Vfx.VfxBase InstantAddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue)
	{
		var vfxPlayer = SequentialVfxPlayer.Create();

		// リカバリ時は効果音・VFXは再生しない
		if (!BattleMgrBase.GetIns().IsRecovery)
		{
			vfxPlayer.Register(
				InstantVfx.Create(() =>
				{
					playedCardView.Transform.rotation = Quaternion.Euler(Global.CARD_BATTLE_ROTATION);
				}));
		}

		if (IsCardPlayedInstantly(forceCardIntoPlayQueue))
		{
			// リスキープ時に実行される
			// キューを通らないのでその場でエフェクトを再生する
			// 即時発動のアタッカー、ifフラグ付き効果カードで、効果が発動しない場合もキューを通らないのでエフェクトを再生する
			iTween.Stop(playedCardView.GameObject);

			// Passes the base's ACCELERATE_REARRANGE_TIME where the normal add passes 0.5.
			vfxPlayer.Register(new PlayerSummonCardFocusVfx(playedCardView, RotationAmount, ACCELERATE_REARRANGE_TIME));
			vfxPlayer.Register(
				InstantVfx.Create(() =>
				{
					playedCardView._isCardQueuedToBePlayed = true;
				}));
		}
		else
		{
			// Unlike the normal add, no cut-in layer is set before queueing.
			AddCardToQueue(playedCardView);
			vfxPlayer.Register(WaitUntilCardIsInQueueVfx(playedCardView));
		}

		return vfxPlayer;
	}

	protected override BattlePlayerBase BattlePlayerBase => BattleMgrBase.GetIns().BattlePlayer;
	// 左から下に入ってくる
	protected override float RotationAmount => -1 * 360;
	
	protected override Vector3 ScreenTopCornerPosition => new Vector3(0f, Screen.height, 1.35f);
	protected override Vector3 ScreenBottomCornerPosition => new Vector3(0f, 0f, 1.55f);
	
	/// <summary>
	/// Mirrors the enemy offsets with a positive x: 220 to the right at the top and 140 to the
	/// right at the bottom.
	/// </summary>
	protected override Vector3 GetScreenTopCornerOffset(float aspectRatio)
	{
		return new Vector3(
			220f,
			-200f * CalculateAspectRatioMultiplier(aspectRatio) -
			50f * CalculateInverseAspectRatioMultiplier(aspectRatio),
			0);
	}
	
	protected override Vector3 GetScreenBottomCornerOffset(float aspectRatio)
	{
		return new Vector3(
			140f,
			50f * CalculateInverseAspectRatioMultiplier(aspectRatio) +
			50f * CalculateAspectRatioMultiplier(aspectRatio),
			0);
	}
}
