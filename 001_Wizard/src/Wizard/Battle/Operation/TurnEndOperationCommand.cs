namespace Wizard.Battle.Operation
{
	/// <summary>
	/// A recorded turn end, replayed in a recovery.
	/// </summary>
	public class TurnEndOperationCommand : IOperationCommand
	{
		public void Operation(BattleMgrBase battleMgr)
		{
			battleMgr.VfxMgr.RegisterSequentialVfx(battleMgr.OperateMgr.TurnEndOperation(false));
		}
	}
}
