using System.Collections.Generic;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// Records nothing (a battle that cannot be recovered, or one being watched).
	/// </summary>
	public class NullRecoveryRecordManager : IRecoveryRecordManager
	{
		public void SetupRecording(BattleMgrBase battleMgr, DataMgr.BattleType battleType, int randomSeed, int backGroundId, int bgmId)
		{
		}

		public void RecordSkillTarget(IEnumerable<BattleCardBase> targetCards)
		{
		}
	}
}
