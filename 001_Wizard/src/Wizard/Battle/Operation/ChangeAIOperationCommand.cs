namespace Wizard.Battle.Operation
{
	/// <summary>
	/// A recorded change of the AI (it fell back to its weak logic after QueueCount actions),
	/// replayed in a recovery.
	/// </summary>
	public class ChangeAIOperationCommand : IOperationCommand
	{
		public ChangeAIOperationCommand(int queueCount)
		{
			QueueCount = queueCount;
		}

		public int QueueCount { get; private set; }

		public void Operation(BattleMgrBase battleMgr)
		{
			((EnemyAI)battleMgr.EnemyAI).WeakLogicRecoveryCountdown = QueueCount;
		}
	}
}
