using Wizard;

/// <summary>
/// The mulligan messages of a replay: the recorded deal, then both sides' recorded exchanges; the
/// mulligan ends only when the exchanges of both sides were played back.
/// </summary>
public class ReplayOperateReceive : OperateReceive
{
	bool _isOpponentMulliganEnd;

	public ReplayOperateReceive(NetworkBattleManagerBase battleMgr, RegisterActionManager registerActionManager, OperateMgr operateMgr, NetworkBattleData networkBattleData)
		: base(battleMgr, registerActionManager, operateMgr, networkBattleData)
	{
	}

	protected override bool NoteMulligan(bool isPlayer)
	{
		if (!isPlayer)
		{
			_isOpponentMulliganEnd = true;
		}
		return base.NoteMulligan(isPlayer) && _isOpponentMulliganEnd;
	}
}
