using System;
using System.Collections.Generic;
using System.IO;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// Records a battle on this device as it goes, so that it can be recovered after the app was
	/// closed: the kind of battle in one file, the setup and operations in the recorder's file.
	/// </summary>
	public abstract class RecoveryRecordManagerBase : IRecoveryRecordManager
	{
		public const string SINGLE_RECOVERY_FILE_NAME = "recovery_single.json";
		public const string TEMP_SINGLE_RECOVERY_FILE_NAME = "temp_recovery_single.json";
		public const string NETWORK_RECOVERY_FILE_NAME = "recovery_network.json";
		public const string BATTLE_TYPE_FILE_NAME = "recovery_battle_type.txt";

		protected OperationRecorderBase _recorder;

		protected static string RecordPath(string fileName)
		{
			return OperationRecorderBase.RecordDirectoryPath + fileName;
		}

		public static bool IsExistsSingleRecoveryFile()
		{
			return File.Exists(RecordPath(SINGLE_RECOVERY_FILE_NAME));
		}

		/// <summary>
		/// The kind of the recorded battle, NONE when there is none.
		/// </summary>
		public static DataMgr.BattleType GetRecoveryBattleType()
		{
			var path = RecordPath(BATTLE_TYPE_FILE_NAME);
			DataMgr.BattleType battleType;
			if (File.Exists(path) && Enum.TryParse(File.ReadAllText(path).Trim(), out battleType))
			{
				return battleType;
			}
			return DataMgr.BattleType.NONE;
		}

		/// <summary>
		/// Forgets the recorded battle; its kind stays (the title's recovery given up deletes the
		/// record, then reads the kind to make the battle it retires from).
		/// </summary>
		public static void DeleteRecoveryFile()
		{
			foreach (var name in new[] { SINGLE_RECOVERY_FILE_NAME, TEMP_SINGLE_RECOVERY_FILE_NAME, NETWORK_RECOVERY_FILE_NAME })
			{
				var path = RecordPath(name);
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}
		}

		protected abstract OperationRecorderBase CreateRecorder();

		/// <summary>
		/// The recorder of the operations; made on first use where the recording starts without a
		/// setup (a recovered battle records on into the file it was recovered from).
		/// </summary>
		public OperationRecorderBase Recorder => _recorder ??= CreateRecorder();

		public virtual void SetupRecording(BattleMgrBase battleMgr, DataMgr.BattleType battleType, int randomSeed, int backGroundId, int bgmId)
		{
			Directory.CreateDirectory(OperationRecorderBase.RecordDirectoryPath);
			File.WriteAllText(RecordPath(BATTLE_TYPE_FILE_NAME), battleType.ToString());
			_recorder = CreateRecorder();
			if (_recorder == null)
			{
				return;
			}
			_recorder.RecordBattleType(battleType);
			_recorder.RecordRandomSeed(randomSeed);
			_recorder.RecordStartTurnIsPlayer(battleMgr.IsFirst);
			_recorder.RecordBackGroundId(backGroundId);
			_recorder.RecordBgmId(bgmId);
		}

		public virtual void RecordSkillTarget(IEnumerable<BattleCardBase> targetCards)
		{
			if (_recorder != null)
			{
				_recorder.RecordSkillTargets(targetCards);
			}
		}
	}
}
