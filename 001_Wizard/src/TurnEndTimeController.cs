using UnityEngine;
using Wizard;

/// <summary>
/// The time limit of a turn in a network battle: it counts down while the player's turn lasts,
/// shows the remaining time by the turn end button, and ends the turn when it runs out.
/// </summary>
public class TurnEndTimeController
{
	public const float TURN_TIME = 90f;

	protected readonly BattleMgrBase _battleMgr;
	protected readonly BattlePlayer _battlePlayer;
	protected readonly TurnEndButtonUI _turnEndButton;
	float _remainTime;
	bool _isRunning;

	public TurnEndTimeController(BattleMgrBase battleMgr, BattlePlayer battlePlayer, TurnEndButtonUI turnEnd)
	{
		_battleMgr = battleMgr;
		_battlePlayer = battlePlayer;
		_turnEndButton = turnEnd;
		IsTurnTimeDecrement = true;
	}

	/// <summary>
	/// Whether the time goes down (not during an opponent's disconnection ...).
	/// </summary>
	protected virtual bool IsTurnTimeDecrement { get; set; }

	public float RemainTime { get { return _remainTime; } }

	public bool IsCountdownRunning()
	{
		return _isRunning;
	}

	public void StartCountDown()
	{
		_remainTime = TURN_TIME;
		_isRunning = true;
	}

	public void EndCountDown()
	{
		_isRunning = false;
	}

	public void SetTimeDecrementFlag(bool flag)
	{
		IsTurnTimeDecrement = flag;
	}

	/// <summary>
	/// Moves the remaining time by the given seconds (negative: less time is left).
	/// </summary>
	public void SetTimeoutSetting(float time)
	{
		_remainTime = Mathf.Clamp(_remainTime + time, 0f, TURN_TIME);
	}

	public void Update(float dt)
	{
		if (!_isRunning || !IsTurnTimeDecrement)
		{
			return;
		}
		_remainTime -= dt;
		UpdateTimerPosition(_remainTime, _remainTime < TURN_TIME / 3f);
		if (_remainTime <= 0f)
		{
			_isRunning = false;
			CompulsionTurnEnd();
		}
	}

	/// <summary>
	/// The time ran out: the player's turn is ended for them. Returns whether it was.
	/// </summary>
	protected virtual bool CompulsionTurnEnd()
	{
		if (!_battlePlayer.IsSelfTurn)
		{
			return false;
		}
		_battleMgr.VfxMgr.RegisterSequentialVfx(_battleMgr.OperateMgr.PlayerTurnEnd(true));
		return true;
	}

	protected virtual void UpdateTimerPosition(float timeDifference, bool isShowingAlert)
	{
	}
}
