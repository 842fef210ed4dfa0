using Wizard;

/// <summary>
/// The operations of the watched users, played out for a spectator: a pending play or evolve of a
/// side is cancelled when the state no longer allows it.
/// </summary>
public class WatchOperationCollection : NetworkOperationCollectionBase
{
	public WatchOperationCollection(NetworkBattleManagerBase battleMgr, OperateMgr operateMgr, NetworkBattleReceiver.ReceiveData receivedData, NetworkBattleData networkBattleData, bool isPlayer)
		: base(battleMgr, operateMgr, receivedData, networkBattleData, isPlayer)
	{
	}

	/// <summary>
	/// Cancels the pending actions of the side when it is not its turn any more.
	/// </summary>
	protected override void CheckStateAndCancel(PlayHandCardReflection networkPlayCardAction, InPlayCardReflection networkInPlayAction, bool isPlayer)
	{
		if (_battleMgr.GetBattlePlayer(isPlayer).IsSelfTurn)
		{
			return;
		}
		_operateMgr.CancelSelect(false);
	}
}
