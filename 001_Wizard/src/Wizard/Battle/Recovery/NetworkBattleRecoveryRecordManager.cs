namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// Records a network battle's operations into recovery_network.json.
	/// </summary>
	public class NetworkBattleRecoveryRecordManager : RecoveryRecordManagerBase
	{
		protected override OperationRecorderBase CreateRecorder()
		{
			return new NetworkBattleOperationRecorder(RecordPath(NETWORK_RECOVERY_FILE_NAME));
		}
	}
}
