/*
 * Overrides AttackSelectControl so that attack pairs are never registered, pair removal returns
 * NullVfx, and idling changes nothing.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class EnemyAttackSelectControl : AttackSelectControl
{


	public override void RegisterAttackPair(AttackSelectControl.AttackPair attackPair)
	{
	}
	
	public override Wizard.Battle.View.Vfx.VfxBase RemoveAttackPairVfx (Wizard.Battle.View.BattleCardView attackInitiator, Wizard.Battle.View.BattleCardView attackTarget)
	{
		return NullVfx.GetInstance();
	}
	
	public override Wizard.Battle.View.Vfx.VfxBase ResetCardAfterAttack(Wizard.Battle.View.BattleCardView cardToReset)
	{
		// Only cards that IsCardTranslatable accepts get a fall-to-ground effect on their wrap
		// object; the others get NullVfx.
		if (IsCardTranslatable(cardToReset)){
			return new FallToGroundVfx(cardToReset.CardWrapObject);
		}else{
			return NullVfx.GetInstance();
		}
	}
	
	public override void StartCardIdling(Wizard.Battle.View.BattleCardView battleCardView)
	{
		//プレイ中の残り矢印を残す
	}
}
