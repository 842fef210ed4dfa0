/*
 * Drives the frame particle effect of a card on the board through three delegates supplied by its
 * owner, so the template and the attack state are read fresh on each use rather than stored.
 * Target selection switches the effect on in the selectable color or off, while the base attack
 * update only hides it. Subclasses can override the show, hide and effect-object lookups to add
 * the attack glow.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View
{
	/// <summary>
	/// 場のカードの枠の光。攻撃できる時、対象に選べる時に色を付けて光らせる。
	/// 既定(フォロワー以外)は攻撃しないので、攻撃できる光は出さない。
	/// </summary>
	public class InPlayCardFrameEffectControl
	{
		private readonly Func<CardTemplate> _getCardTemplateFunc;
		private readonly Func<bool> _getIsAbleToAttackFunc;
		private readonly Func<bool> _getIsUnableToAttackClassFunc;

		public InPlayCardFrameEffectControl(Func<CardTemplate> getCardTemplateFunc, Func<bool> getIsAbleToAttackFunc, Func<bool> getIsUnableToAttackClassFunc)
		{
			_getCardTemplateFunc = getCardTemplateFunc;
			_getIsAbleToAttackFunc = getIsAbleToAttackFunc;
			_getIsUnableToAttackClassFunc = getIsUnableToAttackClassFunc;
		}

		protected CardTemplate CardTemplate
		{
			// Unlike the two checks below, this delegate is called without a null check, so it
			// must be supplied before the effect is shown or hidden.
			get { return _getCardTemplateFunc(); }
		}

		/// <summary>攻撃できるか</summary>
		protected bool IsAbleToAttack
		{
			// A null delegate counts as false, so an owner that passes null for an attack check
			// gets no attack state.
			get { return _getIsAbleToAttackFunc != null && _getIsAbleToAttackFunc(); }
		}

		/// <summary>リーダーには攻撃できないか</summary>
		protected bool IsUnableToAttackClass
		{
			get { return _getIsUnableToAttackClassFunc != null && _getIsUnableToAttackClassFunc(); }
		}

		/// <summary>攻撃できる光を今の状態に合わせる</summary>
		public virtual void UpdateCanAttackEffect(Func<bool> isUnableToAttackClassFunc = null, bool isSelfTurn = true)
		{
			// Both parameters are ignored here; the base only hides the frame.
			HideFrameEffect();
		}

		/// <summary>対象に選べる光を付ける・消す</summary>
		public virtual void ToggleTargetSelectEffect(bool enable, bool isAttackTargetSelectInitiator = false)
		{
			if (enable)
			{
				ShowFrameEffect(Global.FRAME_COLOR_SELECTABLE);
			}
			else
			{
				HideFrameEffect();
			}
		}

		protected virtual void ShowFrameEffect(Color effectColor, Action<ParticleSystem> particleSystemModifier = null)
		{
			GameObject frameEffect = GetInPlayFrameEffect();
			frameEffect.SetActive(true);
			// The color is applied to the particle systems under the frame object, and the
			// optional modifier is passed straight through.
			MotionUtils.ChangeParticleSystemColor(frameEffect, effectColor, particleSystemModifier);
		}

		public virtual void HideFrameEffect()
		{
			GetInPlayFrameEffect().SetActive(false);
		}

		protected virtual GameObject GetInPlayFrameEffect()
		{
			return CardTemplate.FrameEffectNormal;
		}
	}
}
