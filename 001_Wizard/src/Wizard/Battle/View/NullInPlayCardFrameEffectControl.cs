/*
 * A frame effect control that shows nothing: it is built with null template and attack functions,
 * and its update, toggle, show and hide overrides are all empty.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View
{
	public class NullInPlayCardFrameEffectControl : InPlayCardFrameEffectControl
	{
		public NullInPlayCardFrameEffectControl() :
			base(null, null, null)
		{
		}

		public override void UpdateCanAttackEffect(Func<bool> isUnableToAttackClassFunc = null, bool isSelfTurn = true)
		{
		}

		public override void ToggleTargetSelectEffect(bool enable, bool isAttackTargetSelectInitiator = false)
		{
		}

		protected override void ShowFrameEffect(Color effectColor, Action<ParticleSystem> particleSystemModifier = null)
		{
		}

		public override void HideFrameEffect()
		{
		}
	}
}
