/*
 * Base for arena retire requests. GetTaskInstance returns the two-pick retire task for mode 1 and
 * null for any other mode.
 */
using Wizard.Scripts.Network.Task.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena
{
	public abstract class ArenaRetireTaskBase : BaseTask
	{
		public static ArenaRetireTaskBase GetTaskInstance(int mode)
		{
			ArenaRetireTaskBase instance = null;
			switch(mode)
			{
				case 1:
					instance = new Wizard.Scripts.Network.Task.Arena.TwoPick.RetireTask();
					break;
			}
			return instance;
		}

		public abstract void SetParameter();
	}
}
