/*
 * Rearranges the player's in-play card views through the shared control, snapping them into place
 * with zero time during recovery.
 */
using UnityEngine;

public class PlayerInplayView : InPlayViewBase
{
	public PlayerInplayView(GameObject gameObject) : 
		base(gameObject)
	{
	}
	
	protected override void RearrangeInplay(float rearrangeTime)
	{
		if (BattleMgrBase.GetIns().IsRecovery)
		{
			rearrangeTime = 0;
		}

		inPlayCardControl.RearrangePlayerInplay(rearrangeTime, battleCardViewList);
	}
}
