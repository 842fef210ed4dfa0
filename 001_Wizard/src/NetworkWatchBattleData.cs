/// <summary>
/// The state of a watched battle received from the server, kept as in a network battle.
/// </summary>
public class NetworkWatchBattleData : NetworkBattleData
{
	public NetworkWatchBattleData(NetworkBattleManagerBase battleMgr) : base(battleMgr)
	{
	}
}
