using Wizard.Battle.Phase;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// The loading of a tutorial battle; the tutorial's own resources are loaded by its manager.
	/// </summary>
	public class TutorialLoadingPhase : LoadingPhase
	{
		public TutorialLoadingPhase(TutorialBattleMgrBase battleMgr) : base(battleMgr)
		{
		}
	}
}
