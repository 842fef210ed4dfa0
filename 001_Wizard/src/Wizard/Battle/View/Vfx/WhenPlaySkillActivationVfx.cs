/*
 * Sequential vfx for a card's skill activation when played. It shows the STT_ACT_PLAY_1 effect on
 * the card, then waits 0.5 seconds. During recovery the constructor registers nothing, leaving the
 * sequence empty.
 */
using Wizard.Battle.View.Vfx;
using Wizard.Battle.View;


namespace Wizard.Battle.View.Vfx {
	/// <summary>
	/// When play skill activation vfx.
	/// </summary>
	public class WhenPlaySkillActivationVfx : SequentialVfxPlayer {
		
		public WhenPlaySkillActivationVfx(IBattleCardView cardView) {
			if(BattleMgrBase.GetIns().IsRecovery) {
				return;
			}

			// The card position is read when this lambda runs, not when the constructor runs.
			this.Register(InstantVfx.Create(() => {
				GameMgr.GetIns().GetEffectMgr().Start(
					EffectMgr.EffectType.STT_ACT_PLAY_1
					, cardView.Transform.position
					, cardView.GameObject
				);
			}));
			
			this.Register(WaitVfx.Create(0.5f));
		}
	}
}
