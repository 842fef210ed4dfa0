/*
 * An in-play view whose rearrange and remove overrides leave every card view where it is.
 */
using Wizard.Battle.View;

public class NullInPlayView : InPlayViewBase
{
	public NullInPlayView() : base()
	{
	}

	protected override void RearrangeInplay(float rearrangeTime)
	{
		if (BattleMgrBase.GetIns().IsRecovery)
		{
			rearrangeTime = 0;
		}
	}

	public override void RemoveCardFromView(BattleCardView cardViewToRemove, float deckRearrangeTime)
	{
	}
}
