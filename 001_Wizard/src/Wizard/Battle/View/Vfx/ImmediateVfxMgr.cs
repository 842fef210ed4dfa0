// ImmediateVfxMgr.cs

namespace Wizard.Battle.View.Vfx {
	/// <summary>
	/// 即時Vfx管理クラス
	/// </summary>
	public class ImmediateVfxMgr {
		
		#region Singleton
		
		/// <summary>
		/// A thin entry point that sends effects to the current battle's manager as immediate
		/// effects.
		/// </summary>
		ImmediateVfxMgr() {
		}

		private static ImmediateVfxMgr _instance = null;
		
		public static ImmediateVfxMgr GetInstance() {
			if(_instance == null) {
				_instance = new ImmediateVfxMgr();
			}
			return _instance;
		}
		
		#endregion
		
		public void Register(VfxBase vfx) {
			// Needs an active battle manager; whatever that manager does, such as skipping during
			// forecasts, applies here.
			var vfxMgr = BattleMgrBase.GetIns().VfxMgr;
			vfxMgr.RegisterImmediateVfx(vfx);
		}
		
	}
}
