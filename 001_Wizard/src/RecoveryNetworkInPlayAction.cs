/*
 * Subclasses the in-play card reflection, overriding the attack-select pairing step with an empty
 * body for this class.
 */
using Cute;

using Wizard.Battle.Model;
using Wizard.Battle.View.Vfx;

public class RecoveryNetworkInPlayAction : InPlayCardReflection
{
	public RecoveryNetworkInPlayAction(BattleMgrBase battleMgr, OperateMgr operateMgr) : base(battleMgr, operateMgr)
    {
    }

    protected override void RegisterPairToAttackSelectControl(BattleCardBase attackCard, BattleCardBase targetCard)
    {
    }
}
