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

	public override void ReceiveDeal(NetworkBattleReceiver.ReceiveData receiveData, bool isPlayer)
	{
		if (IsFirstDeal(receiveData))
		{
			RaiseDeal(receiveData, isPlayer);
			return;
		}
		RaiseMulligan(receiveData, isPlayer);
		if (isPlayer)
		{
			_networkBattleData.isPlayerMulliganEnd = true;
		}
		else
		{
			_isOpponentMulliganEnd = true;
		}
		if (_networkBattleData.isPlayerMulliganEnd && _isOpponentMulliganEnd)
		{
			RaiseEndMulligan();
		}
	}
}
