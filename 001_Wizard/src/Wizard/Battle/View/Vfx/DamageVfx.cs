/*
 * Plays the hit reaction for a card that takes damage. DamageVfxBase first queues its load steps.
 * This class then adds a red flash that fades back to white, followed by a step that makes hand
 * cards unplayable and starts the number coroutine. That coroutine calls SetupNumberAnimation,
 * which this class overrides to add a knockback bounce and, for large hits, camera and field
 * shake. ReflectedDamageVfx changes only where the number appears.
 */
using Cute;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// カードがダメージを受けた時の演出
	/// </summary>
	public class DamageVfx : DamageVfxBase
	{
		#region Consts

		public const int STRONG_DAMAGE_VALUE = 7;
		/// <summary>
		/// Distance of the knockback in world units; the constructor also uses it as the delay
		/// before the flash fades.
		/// </summary>
		private const float KNOCKBACK_AMOUNT = 0.1f;

		#endregion

			#region Fields

		protected override string _effectName => "cmn_battle_damage_1";

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public DamageVfx(IBattleCardView targetCardView, int damage) : base(targetCardView)
		{
			// During recovery only the colour flash is skipped. The number step below is still
			// registered, and StartShowValue skips its visuals itself.
			if(!BattleMgrBase.GetIns().IsRecovery)
			{
				this.Register(InstantVfx.Create(() =>
				{
					GameObject targetObject = _targetCardView.GetCardMeshGameObject();
					iTween.ColorTo(targetObject, iTween.Hash("color", Color.red, "time", 0f));
					// The colour jumps to red at once, then tweens back to white over 0.2 s,
					// starting 0.1 s later.
					iTween.ColorTo(targetObject, iTween.Hash("color", Color.white, "time", 0.2f, "delay", KNOCKBACK_AMOUNT));
				}));
			}
			this.Register(InstantVfx.Create(()=>{

				//すべてのカードを使用不可にする
				_battleMgr.BattlePlayer.UpdateHandCardsPlayability(false);
				if (GameMgr.GetIns().IsAdminWatch)
				{
					_battleMgr.BattleEnemy.UpdateHandCardsPlayability(false);
				}

				// Runs on BattleCoroutine, so the number animation carries on after this instant
				// step has returned.
				BattleCoroutine.GetInstance().StartCoroutine(this.StartShowValue(damage));
			}));
		}

		#endregion

		#region Protected Methods

		protected Vector3 GetKnockbackDirection(IBattleCardView targetCardView)
		{
			// The caller subtracts this vector, so player cards are pushed down and enemy cards
			// are pushed up.
			return targetCardView.CardInfo.IsPlayer ? Vector3.up : Vector3.down;
		}

		#endregion
		#region Protected Methods

		protected override void SetupNumberAnimation(int value)
		{
			base.SetupNumberAnimation(value);
			{
				Transform transform = this._targetCardView.Transform;
				// Snaps the card back to its resting Y before the path is built, so a hit that
				// lands mid-bounce does not start from a displaced point.
				transform.localPosition = new Vector3(transform.localPosition.x, this._targetCardView.OriginalRootYPosition, transform.localPosition.z);
			}

			Vector3 knockbackDirection = this.GetKnockbackDirection(this._targetCardView);
			Vector3 targetPosition = this._targetCardView.Transform.position - knockbackDirection * KNOCKBACK_AMOUNT;
			// The path runs from the current local position, to 0.1 units against the knockback
			// direction, and back, over 0.15 s. The world point is converted into the parent's
			// space because islocal is true.
			Vector3[] path = new Vector3[]
			{
				this._targetCardView.Transform.localPosition,
				this._targetCardView.Transform.parent.InverseTransformPoint(targetPosition),
				this._targetCardView.Transform.localPosition
			};
			iTween.MoveTo(this._targetCardView.GameObject, iTween.Hash(
				"path", path,
				"time", 0.15f,
				"islocal", true,
				"movetopath", false,
				"easetype", iTween.EaseType.linear
				));

			//演出開始
			if (value >= 7)
			{
				//強撃者演出
				BattleCamera battleCamera = BattleMgrBase.GetIns().Camera;
				// Shake scales with the damage, capped at 10. A hit of 7 gives amplitude 0.14 for
				// 0.55 s; 10 or more gives 0.2 for 0.7 s. The wait matches that length before
				// ShakeComplete runs.
				int clamped = Mathf.Min(10, value);
				BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx(SequentialVfxPlayer.Create
				(
					battleCamera.ShakeCamera(Vector3.one * (clamped * 0.02f), clamped * 0.05f + 0.2f, 0),
					WaitVfx.Create(clamped * 0.05f + 0.2f),
					battleCamera.ShakeComplete()
				));

				BattleMgrBase.GetIns().BackGround.StartFieldShake();
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_DAMAGE_3, this._targetCardView.CardWrapObject.transform.position, null);
			}
			else
			{
				//通常演出
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_DAMAGE_1, this._targetCardView.CardWrapObject.transform.position, null);
			}
		}

		#endregion
	}

	public class ReflectedDamageVfx : DamageVfx
	{
		#region Consts

		readonly float DAMAGE_POSITION_OFFSET_Y = -0.25f;
		
		#endregion

		/// <summary>
		/// Moves the number 0.25 against the knockback direction: lower for player cards, higher
		/// for enemy cards.
		/// </summary>
		protected override Vector3 StartPosition => base.StartPosition + this.DAMAGE_POSITION_OFFSET_Y * GetKnockbackDirection(this._targetCardView);

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public ReflectedDamageVfx(IBattleCardView targetCardView, int damage) : base(targetCardView, damage)
		{
		}

		#endregion
	}
}
