/*
 * Turn timer for watch mode that never counts down, never forces a turn end and never moves the
 * timer display; writes to the decrement flag are ignored.
 */
using UnityEngine;

public class WatchTurnEndTimeController : TurnEndTimeController
{
	public WatchTurnEndTimeController(BattleMgrBase battleMgr, BattlePlayer battlePlayer, TurnEndButtonUI turnEnd) : base(battleMgr, battlePlayer, turnEnd)
	{
	}

	protected override bool IsTurnTimeDecrement
	{
		get => false;
		set { }
	}

	protected override bool CompulsionTurnEnd()
	{
		return false;
    }

    protected override void UpdateTimerPosition(float timeDifference, bool isShowingAlert)
    {
    }
}
