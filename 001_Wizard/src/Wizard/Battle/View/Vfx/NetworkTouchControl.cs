namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Touches in a battle against another user: they also stop while this client is cut off from
	/// the battle server.
	/// </summary>
	public class NetworkTouchControl : TouchControl
	{
		public NetworkTouchControl(BattleMgrBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround) : base(battleMgr, battleCamera, backGround)
		{
		}

		public override bool IsDisconnect
		{
			get
			{
				var networkBattleMgr = _battleMgr as NetworkBattleManagerBase;
				return networkBattleMgr != null && networkBattleMgr.disconnectToLoseChecker != null && networkBattleMgr.disconnectToLoseChecker.IsDisconnect();
			}
		}
	}
}
