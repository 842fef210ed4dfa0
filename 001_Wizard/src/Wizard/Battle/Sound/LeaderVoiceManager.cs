/*
 * Builds the battle effects for leader voice lines: one that waits for a voice's asset to load,
 * and one that plays the voice when run. Both return NullVfx when there is no battle manager or
 * the battle is recovering.
 */
using static Cute.Toolbox;
using System;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Sound
{
	public class LeaderVoiceManager
	{
		public VfxBase CreateLoadResouceVfx(string voiceId)
		{
			if (BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().IsRecovery)
			{
				return NullVfx.GetInstance();
			}
			// A voiceId of "abc" gives "v/vo_abc.acb". The wait effect is only made when that path
			// is not already in the battle asset list.
			string item = "v/vo_" + voiceId + ".acb";
			if (!ResourcesManager.BattleListAssetPathList.Contains(item))
			{
				WaitLoadResourceVfx waitLoadResourceVfx = new WaitLoadResourceVfx(item, null);
				return waitLoadResourceVfx;
			}
			return NullVfx.GetInstance();
		}

		public VfxBase CreatePlayVfx(string voiceId, bool forcePlay = false)
		{
			if (BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().IsRecovery)
			{
				return NullVfx.GetInstance();
			}
			return InstantVfx.Create(delegate
			{
				GameMgr.GetIns().GetSoundMgr().PlayVoiceByKey(voiceId, forcePlay);
			});
		}
	}
}
