// NullVfxMgr.cs

namespace Wizard.Battle.View.Vfx {
	/// <summary>
	/// Vfx なし管理クラス
	/// </summary>
	public class NullVfxMgr : VfxMgr {
		NullVfxMgr() {
		}

		static NullVfxMgr _instance;

		/// <summary>
		/// Created lazily on first use. It is not thread-safe, which assumes it is only called from
		/// the main thread.
		/// </summary>
		public static NullVfxMgr GetInstance() {
			if(_instance == null) {
				_instance = new NullVfxMgr();
			}
			return _instance;
		}

		public override void Update(float dt) {
		}

		public override void Cancel() {
		}

		public override bool IsEnd {
			get {
				return true;
			}
		}
		
		public override void RegisterImmediateVfx<T>(T vfx) {
			// nop
		}
	}
}
