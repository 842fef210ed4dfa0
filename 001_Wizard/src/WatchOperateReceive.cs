/// <summary>
/// The operations received while watching a battle; they are played as in a network battle.
/// </summary>
public class WatchOperateReceive : OperateReceive
{
	public WatchOperateReceive(NetworkBattleManagerBase battleMgr, RegisterActionManager registerActionManager, OperateMgr operateMgr, NetworkBattleData networkBattleData)
		: base(battleMgr, registerActionManager, operateMgr, networkBattleData)
	{
	}
}
