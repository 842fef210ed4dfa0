using System.IO;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// Records a battle against the AI. While a recovered battle is being replayed the record goes
	/// to a temporary file, which replaces the recovery file once the replay is over.
	/// </summary>
	public class SingleBattleRecoveryRecordManager : RecoveryRecordManagerBase
	{
		string _recordFileName = SINGLE_RECOVERY_FILE_NAME;

		public SingleBattleRecoveryRecordManager()
		{
			if (IsExistsSingleRecoveryFile())
			{
				_recordFileName = TEMP_SINGLE_RECOVERY_FILE_NAME;
			}
		}

		public static bool IsExistsTempSingleRecoveryFile()
		{
			return File.Exists(RecordPath(TEMP_SINGLE_RECOVERY_FILE_NAME));
		}

		public static void DeleteTempRecoveryFile()
		{
			var path = RecordPath(TEMP_SINGLE_RECOVERY_FILE_NAME);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		/// <summary>
		/// The replay is over: the record goes to the recovery file again.
		/// </summary>
		public void ClearRecoderTempFilePath()
		{
			_recordFileName = SINGLE_RECOVERY_FILE_NAME;
		}

		protected override OperationRecorderBase CreateRecorder()
		{
			return new NetworkBattleOperationRecorder(RecordPath(_recordFileName));
		}
	}
}
