/*
 * Drives the frame glow on a unit in play, showing it only on the owner's turn when the unit can
 * attack, in either the normal or the restricted color. While this unit is the one choosing an
 * attack target, update calls are ignored so the target-select effect stays in place.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View
{
	public class UnitInPlayCardFrameEffectControl : InPlayCardFrameEffectControl
	{
		/// <summary>
		/// Changed only by toggles this unit initiated; while it is true, UpdateCanAttackEffect
		/// returns early.
		/// </summary>
		private bool _isSelectingAttackTarget;

		public UnitInPlayCardFrameEffectControl(Func<CardTemplate> getCardTemplateFunc, Func<bool> getIsAbleToAttackFunc, Func<bool> getIsUnableToAttackClassFunc) :
			base(getCardTemplateFunc, getIsAbleToAttackFunc, getIsUnableToAttackClassFunc)
		{
		}

		public override void UpdateCanAttackEffect(Func<bool> isUnableToAttackClassFunc = null, bool isSelfTurn = true)
		{
			if (_isSelectingAttackTarget)
				return;

			if (!isSelfTurn)
			{
				HideFrameEffect();
				return;
			}

			if (!IsAbleToAttack)
			{
				HideFrameEffect();
				_isSelectingAttackTarget = false;
				return;
			}

			// A passed function overrides the one given to the constructor; for example, one
			// returning true selects the restricted color.
			var isUnableToAttackClass = isUnableToAttackClassFunc == null ? IsUnableToAttackClass : isUnableToAttackClassFunc();
			var effectColor = !isUnableToAttackClass ? Global.FRAME_COLOR_CAN_ACT : Global.FRAME_COLOR_CAN_ACT_RESTRICTED;

			ShowFrameEffect(effectColor);
		}

		public override void ToggleTargetSelectEffect(bool enable, bool isAttackTargetSelectInitiator = false)
		{
			if (isAttackTargetSelectInitiator)
				_isSelectingAttackTarget = enable;

			base.ToggleTargetSelectEffect(enable, isAttackTargetSelectInitiator);
		}

		public override void HideFrameEffect()
		{
			// Hides both frames, whatever the evolution state.
			CardTemplate.FrameEffectNormal.SetActive(false);
			CardTemplate.FrameEffectEvolve.SetActive(false);
		}

		protected override GameObject GetInPlayFrameEffect()
		{
			// Uses the evolved frame when the evolved field mesh is active, and the normal frame
			// otherwise.
			var invokerInPlayEffectObject = !CardTemplate.FieldEvolMeshTemp.gameObject.activeSelf ? CardTemplate.FrameEffectNormal : CardTemplate.FrameEffectEvolve;
			return invokerInPlayEffectObject;
		}
	}
}
