using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View {
	public class NullPlayerBattleView : BattlePlayerView {

		/// <summary>
		/// Passes null to the base and fills the three sub-views itself. CreateHandView ignores its
		/// argument, so passing null here is harmless.
		/// </summary>
		public NullPlayerBattleView() : base(null) {
			HandView = CreateHandView(null);
			InPlayView = new NullInPlayView();
			PlayQueueView = CreatePlayQueueView();
		}

		/// <summary>
		/// Effect-returning methods give back NullVfx.GetInstance() rather than null, so callers
		/// still receive a usable VfxBase.
		/// </summary>
		public override VfxBase StartShowSelect(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol) {
			return NullVfx.GetInstance();
		}

		public override VfxBase Recovery(bool doseFirst) {
			return NullVfx.GetInstance();
		}

		public override void ShowTurnEndPulseEffect() {
		}

		public override VfxBase HideTurnEndPulseEffect() {
			return NullVfx.GetInstance();
		}

		public override void ShowTurnEndButton(bool showEffect) {
		}

		public override void HideTurnEndButton() {
		}

		public override VfxBase PrepareCardsForAttackSequenceVfx(BattleCardView attackInitiator, BattleCardView attackTarget) {
			return NullVfx.GetInstance();
		}

		protected override HandViewBase CreateHandView(GameObject gameObject) {
			return new NullHandView();
		}

		protected override InPlayViewBase CreateInPlayView(GameObject gameObject) {
			return new NullInPlayView();
		}

		protected override PlayQueueViewBase CreatePlayQueueView() {
			return new NullPlayQueueView(null);
		}
	}
}
