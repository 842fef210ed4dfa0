using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// The mulligan of a battle against the AI: the AI's exchange is made on this client.
	/// </summary>
	public class SingleMulliganMgr : MulliganMgrBase
	{
		public SingleMulliganMgr()
		{
		}
	}
}
