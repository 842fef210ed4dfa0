using Wizard.Battle.Mulligan;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The mulligan of a battle as the battle manager holds it: the user's side, the exchange, and
	/// the info panel of the screen.
	/// </summary>
	public interface IMulliganMgr
	{
		PlayerMulliganCtrl PlayerMlgCtrl { get; }

		VfxBase Submit(BattleMgrBase battleMgr);

		MulliganInfoControl GetMulliganInfo();
	}
}
