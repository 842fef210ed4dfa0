/*
 * A do-nothing play-queue view: both add methods return the shared null effect and removal does
 * nothing, so no card is queued or animated.
 */
using UnityEngine;
using Wizard.Battle.View;

/// <summary>
/// プレイキューをViewに反映する <seealso cref="Null Object"/>
/// </summary>
public class NullPlayQueueView : PlayQueueViewBase
{
	/// <summary>
	/// The camera argument is ignored, and the base is built through its parameterless constructor.
	/// </summary>
	public NullPlayQueueView(BattleCamera battleCamera)
	{
	}

	public override Wizard.Battle.View.Vfx.VfxBase AddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue, bool isSelectTarget, bool isChoice)
	{
		return Wizard.Battle.View.Vfx.NullVfx.GetInstance();
	}

	public override Wizard.Battle.View.Vfx.VfxBase InstantAddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue)
	{
		return Wizard.Battle.View.Vfx.NullVfx.GetInstance();
	}

	public override void RemoveCardFromView(BattleCardView cardViewToRemov, bool keepLayer = false)
	{
	}

	/// <summary>
	/// Reports every card as played instantly, regardless of the argument.
	/// </summary>
	protected override bool IsCardPlayedInstantly(bool forceCardIntoPlayQueue)
	{
		return true;
	}

	/// <summary>
	/// Uses the local player object, zero rotation, and zero corners and offsets.
	/// </summary>
	protected override BattlePlayerBase BattlePlayerBase => BattleMgrBase.GetIns().BattlePlayer;
	protected override float RotationAmount => 0;
	
	protected override Vector3 ScreenTopCornerPosition => Vector3.zero;
	protected override Vector3 ScreenBottomCornerPosition => Vector3.zero;
	
	protected override Vector3 GetScreenTopCornerOffset(float aspectRation) => Vector3.zero;
	
	protected override Vector3 GetScreenBottomCornerOffset(float aspectRation) => Vector3.zero;
}
