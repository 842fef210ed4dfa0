/*
 * Shows a heal number over a card through DamageVfxBase with the heal prefab, without the flash,
 * knockback or shake that damage has.
 */
using Cute;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// カードが回復した時の演出
	/// </summary>
	public class HealingVfx : DamageVfxBase
	{
		#region Fields

		protected override string _effectName => "cmn_battle_heal_1";

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public HealingVfx(IBattleCardView targetCardView, int heal) : base(targetCardView)
		{
			this.Register(InstantVfx.Create(() =>
			{
				// Queued after the base load steps; StartShowValue handles recovery itself.
				BattleCoroutine.GetInstance().StartCoroutine(this.StartShowValue(heal));
			}));
		}

		#endregion
	}
}
