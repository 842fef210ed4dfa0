/*
 * Base for arena top requests. GetTaskInstance returns the two-pick top task for mode 1 and null
 * for any other mode.
 */
using Wizard.Scripts.Network.Task.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena
{
	public abstract class ArenaTopTaskBase : BaseTask
	{
		public static ArenaTopTaskBase GetTaskInstance(int mode)
		{
			ArenaTopTaskBase instance = null;
			switch(mode)
			{
				case 1:
					instance = new Wizard.Scripts.Network.Task.Arena.TwoPick.TopTask();
					break;
			}
			return instance;
		}

		public abstract void SetParameter();
	}
}
