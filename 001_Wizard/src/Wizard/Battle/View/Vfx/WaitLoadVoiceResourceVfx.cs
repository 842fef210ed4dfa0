// WaitLoadVoiceResourceVfx.cs
namespace Wizard.Battle.View.Vfx {
	/// <summary>
	/// Voice-specific load that, once the voice file is loaded, passes the matching cue name to the
	/// card view.
	/// </summary>
	public class WaitLoadVoiceResourceVfx : WaitLoadResourceVfx {
		readonly IBattleCardView m_view;
		readonly string m_cueName;

		/// <summary>
		/// Example: a voiceFileName of "100011" loads "v/vo_100011.acb" and later sets the cue
		/// "vo_100011".
		/// </summary>
		public WaitLoadVoiceResourceVfx(IBattleCardView view, string voiceFileName)
			: base((string.Concat("v/vo_", voiceFileName, ".acb")), null) {
			this.m_view = view;
			this.m_cueName = "vo_" + voiceFileName;
		}

		public override void Update(float dt, System.Collections.Generic.List<IEffectVfx> effectVfxList) {
			base.Update(dt, effectVfxList);

			// IsEnd becomes true inside base.Update once loading has finished, so the cue name is
			// set in that same Update.
			if(this.IsEnd) {
				this.m_view.SetVoiceFileCueName(this.m_cueName);
			}
		}
	}
}
