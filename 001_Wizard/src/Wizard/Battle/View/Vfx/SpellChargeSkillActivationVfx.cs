/*
 * Plays the spell-charge effect on a card. It loads one of two effect and sound pairs, then, if
 * the card is still in hand, plays that effect on the card and waits 0.4 seconds.
 */
using System;
using UnityEngine;
using Wizard.Battle.Extension;

namespace Wizard.Battle.View.Vfx
{
	public class SpellChargeSkillActivationVfx : SequentialVfxPlayer
	{
		private static readonly string SPELL_CARGE_1_EFFECT = "stt_act_spellcharge_1";
		private static readonly string SPELL_CARGE_1_SE = "se_stt_act_spellcharge_1";
		private static readonly string SPELL_CARGE_2_EFFECT = "stt_act_spellcharge_2";
		private static readonly string SPELL_CARGE_2_SE = "se_stt_act_spellcharge_2";

		public SpellChargeSkillActivationVfx(BattleCardView targetCardView, Func<bool> getIsNotHandCard, int addCount)
		{
			// During recovery nothing is registered, so the sequence stays empty.
			if (BattleMgrBase.GetIns().IsRecovery) return;
			var effectGameObject = default(GameObject);
			// An addCount at or above the summary threshold picks the second effect and sound
			// pair.
			var isSummaryCount = (addCount >= Skill_spell_charge.SPELL_CHARGE_SUMMARY_COUNT);

			Register(new WaitLoadEffectAndSetSeVfx(
				(isSummaryCount) ? SPELL_CARGE_2_EFFECT : SPELL_CARGE_1_EFFECT,
				(isSummaryCount) ? SPELL_CARGE_2_SE : SPELL_CARGE_1_SE, 
				effect => { effectGameObject = effect; }
			));
			// The effect and the wait are registered from inside this step at play time. They
			// therefore run only when the hand check passes, and the loaded effect is read through
			// the closure.
			Register(InstantVfx.Create(() =>
			{
				if (getIsNotHandCard.Invoke()) return;
				
				//コストさげるエフェクト
				Register(new PlayEffectAndSeVfx(
					()=>effectGameObject, targetCardView.Transform, 
					false, false, 
					true));
				Register(WaitVfx.Create(0.4f));
			}));
		}
	}
}
