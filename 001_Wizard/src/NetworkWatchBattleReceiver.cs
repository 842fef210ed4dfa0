/// <summary>
/// Receives the messages of a watched battle; both users' operations come in as in a network
/// battle.
/// </summary>
public class NetworkWatchBattleReceiver : NetworkBattleReceiver
{
	public NetworkWatchBattleReceiver(NetworkBattleManagerBase battleMgr) : base(battleMgr)
	{
	}
}
