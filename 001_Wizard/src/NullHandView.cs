/*
 * Stands in for a hand view that shows nothing: adding, removing and rearranging cards do nothing,
 * and focus changes return the shared no-op Vfx.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class NullHandView : HandViewBase
{
	/// <summary>
	/// Uses the parameterless base constructor, so no hand GameObject or camera is passed in.
	/// </summary>
	public NullHandView()
        : base()
    {
    }

    protected override void RearrangeHand(float rearrangeTime)
    {
    }

    public override void AddCardToView(BattleCardView cardViewToAdd, float deckRearrangeTime)
    {
    }

    public override void AddCardToViewWithoutRearrange(BattleCardView cardViewToAdd)
    {
    }

    public override void RemoveCardFromView(BattleCardView cardViewToRemove, float deckRearrangeTime)
    {
    }

    public override void RemoveCardFromViewWithoutRearrange(BattleCardView cardViewToRemove)
    {
    }

    public override VfxBase HandUnfocus()
    {
        return NullVfx.GetInstance();
    }

    public override VfxBase HandFocus()
    {
        return NullVfx.GetInstance();
    }

    protected override HandControl CreateHandControl(GameObject handGameObject, BattleCamera battleCamera)
    {
        // Still returns a real player hand control rather than null.
        return new HandControlPlayer(handGameObject, battleCamera);
    }
}
