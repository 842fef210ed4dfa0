using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Plays on this client what another user does with a card in play: the evolution and the
/// targets or choice it picks for it.
/// </summary>
public class InPlayCardReflection : ReceivePlayActionsReflectionBase
{
	public InPlayCardReflection(BattleMgrBase battleMgr, OperateMgr operateMgr) : base(battleMgr, operateMgr)
	{
	}

	protected override bool IsEvolve => true;

	/// <summary>
	/// The card evolves with the targets and choice picked.
	/// </summary>
	protected virtual VfxBase CreateEvolveVfx(BattleCardBase evolvedCard, List<BattleCardBase> targetCards, bool isPlayer, List<int> choiceId, bool isChoice)
	{
		return _operateMgr.EvolutionCard(evolvedCard, isPlayer, targetCards, isChoice ? choiceId : null);
	}

	protected override VfxBase CreateAfterSelectVfx(BattleCardBase actingCard, List<int> selectedChoiceCardIds, bool isPlayer = true)
	{
		return CreateEvolveVfx(actingCard, new List<BattleCardBase>(_selectedCards), isPlayer, selectedChoiceCardIds, selectedChoiceCardIds != null && selectedChoiceCardIds.Count > 0);
	}

	/// <summary>
	/// A decided evolve received: it ends the card's selection if one is open, else the card
	/// evolves with the targets it names.
	/// </summary>
	public void ReceiveEvolve(BattleCardBase evolvedCard, List<BattleCardBase> targetCards, bool isPlayer)
	{
		if (!CompleteBySelection(evolvedCard, isPlayer))
		{
			_battleMgr.VfxMgr.RegisterSequentialVfx(CreateEvolveVfx(evolvedCard, targetCards, isPlayer, null, false));
		}
	}

	/// <summary>
	/// A decided attack received: the attacker and its target stand as a pair while it is played.
	/// </summary>
	public void AttackMove(BattleCardBase attackCard, BattleCardBase targetCard, bool isPlayer)
	{
		_battleMgr.VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(
			InstantVfx.Create(() => RegisterPairToAttackSelectControl(attackCard, targetCard)),
			_operateMgr.Attack(attackCard, targetCard, isPlayer)));
	}

	/// <summary>
	/// The attacker and its target stand as a pair in the attacking side's attack selection until
	/// the attack is played.
	/// </summary>
	protected virtual void RegisterPairToAttackSelectControl(BattleCardBase attackCard, BattleCardBase targetCard)
	{
		var control = attackCard.SelfBattlePlayer.BattleView.AttackSelectControl;
		var pair = new AttackSelectControl.AttackPair(attackCard.BattleCardView, targetCard.BattleCardView);
		pair._attackTarget._isReady = !control.IsCardTranslatable(targetCard.BattleCardView);
		control.RegisterAttackPair(pair);
	}
}
