/*
 * Rearranges the enemy's in-play card views, passing the given time through unchanged even during
 * recovery.
 */
using UnityEngine;

public class EnemyInplayView : InPlayViewBase
{
	public EnemyInplayView(GameObject gameObject) :
		base(gameObject)
	{
	}

	protected override void RearrangeInplay(float rearrangeTime)
	{
		inPlayCardControl.RearrangePlayerInplay(rearrangeTime, battleCardViewList);
	}
}
