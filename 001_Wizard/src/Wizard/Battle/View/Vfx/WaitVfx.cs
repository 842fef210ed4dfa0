using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx {
	public class WaitVfx : VfxBase {

		float _timer;

		/// <summary>
		/// The frame's dt is subtracted before the check, so a wait of 0.5 with a dt of 0.2 ends on
		/// the third update.
		/// </summary>
		private WaitVfx(float waitTime) : base() {
			this._timer = waitTime;
		}

		/// <summary>
		/// Update the specified dt and effectVfxList.
		/// </summary>
		/// <param name="dt">Dt.</param>
		/// <param name="effectVfxList">Effect vfx list.</param>
		public override void Update(float dt, List<IEffectVfx> effectVfxList) {
			base.Update(dt, effectVfxList);

			this._timer -= dt;
			
			if(this._timer <= 0) {
				this.IsEnd = true;
			}
		}

		/// <summary>
		/// During recovery every wait becomes zero and ends on its first update.
		/// </summary>
		public static WaitVfx Create(float waitTime) {
			if(BattleMgrBase.GetIns().IsRecovery) {
				return new WaitVfx(0);
			}
			
			return new WaitVfx(waitTime);
		}

	} // class WaitVfx
}
