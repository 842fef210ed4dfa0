/*
 * Touch control for a tutorial with mulligan. Attack, card play and evolve are each allowed only
 * when the supplied delegate returns true, and it is asked again on every check. Emote input gets
 * a NullEmotionTouchProcessor.
 */
using System;
using Wizard.Battle.Touch;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{
	public class TutorialWithMulliganTouchControl : TouchControl
	{
		/// <summary>
		/// Must be non-null, since each feasibility check invokes it directly.
		/// </summary>
		private Func<bool> _CanPlayerAct;

		public TutorialWithMulliganTouchControl(BattleMgrBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround, Func<bool> CanPlayerAct) : base(battleMgr,
		battleCamera, backGround)
		{
			_CanPlayerAct = CanPlayerAct;
		}

		protected override EmotionTouchProcessor CreateEmotionTouchProcessor(BattleMgrBase battleMgr, InputMgr inputMgr, VfxMgr emotionVfxMgr)
		{
			return new NullEmotionTouchProcessor(BattlePlayer.PlayerEmotion, battleMgr.BattleResourceMgr, battleMgr.TouchControl, inputMgr, emotionVfxMgr);
		}

		#region Tutorial

		protected override bool IsFeasibleAttack()
		{
			return _CanPlayerAct();
		}

		protected override bool IsFeasiblePlayCard()
		{
			return _CanPlayerAct();
		}

		protected override bool IsFeasibleEvol()
		{
			return _CanPlayerAct();
		}

		#endregion
	}
}
