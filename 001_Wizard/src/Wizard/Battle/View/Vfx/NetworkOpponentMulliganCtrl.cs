using Wizard.Battle.Mulligan;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The mulligan of the other user in a network battle: the server deals its first cards and
	/// tells which it returned, through the deal and after-exchange lists of the base.
	/// </summary>
	public class NetworkOpponentMulliganCtrl : OpponentMulliganCtrl
	{
		public NetworkOpponentMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo, bool isUseExchangeMark)
			: base(player, mulliganInfo, isUseExchangeMark)
		{
		}
	}
}
