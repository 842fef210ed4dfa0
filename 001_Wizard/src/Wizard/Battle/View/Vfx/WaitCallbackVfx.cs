/*
 * Vfx that stays unfinished until other code calls Callback, which marks it ended so whatever
 * waits on it can proceed.
 */
using Cute;

namespace Wizard.Battle.View.Vfx {
	public class WaitCallbackVfx : VfxBase {

		public WaitCallbackVfx() : base() {
		}

		public void Callback() {
			this.IsEnd = true;
		}

	} // class WaitCallbackVfx
}
