/*
 * Recording contract for recovery: a setup call with battle type, seed and scene ids, and
 * skill-target recording.
 */
using System.Collections.Generic;

namespace Wizard.Battle.Recovery
{
    public interface IRecoveryRecordManager
    {
        void SetupRecording(BattleMgrBase battleMgr, DataMgr.BattleType battleType, int randomSeed, int backGroundId, int bgmId);
        void RecordSkillTarget(IEnumerable<BattleCardBase> targetCards);
    }
}
