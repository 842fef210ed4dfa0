/*
 * Declares only getters and an id comparison for a battle card: its base parameter, current stats,
 * counters, type flags, tribe and skill state. ISkillTargetFilter returns cards in this form, and
 * ISkillParameterSelectFilter reads its numbers from them.
 */
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle
{
	/// <summary>
	/// What skills, filters and views may read of a battle card without changing it.
	/// </summary>
	public interface IReadOnlyBattleCardInfo : IBattleCardUniqueID
	{
		CardParameter BaseParameter { get; }
		int CardId { get; }
		int Cost { get; }
		int Atk { get; }
		int Life { get; }
		int MaxLife { get; }
		int AttackableCount { get; }
		int MaxAttackableCount { get; }
		int SpellChargeCount { get; }
		int ChantCount { get; }
		int DestroyedTurn { get; }
		bool IsDestroySelfTurn { get; }
		bool HasSpellCharge { get; }
		bool HasAnySkill { get; }
		bool HasSkillWhenDestroy { get; }
		bool HasSkillDestroyWhiteRitual { get; }
		bool HasWhenAttack { get; }
		bool IsUnit { get; }
		bool IsSpell { get; }
		bool IsField { get; }
		bool IsChantField { get; }
		bool IsClass { get; }
		bool IsEvolution { get; }
		bool IsInplay { get; }
		bool IsDead { get; }
		bool IsExecutedEarthRite { get; }
		int ExecutedFixedUseCostIndex { get; }
		CardBasePrm.TribeType Tribe { get; }
		List<int> UseCostList { get; }
		/// <summary>
		/// Counts are split by whose turn it was: GetDamageCount(true) gives the hits taken in the
		/// owner's turns.
		/// </summary>
		DamagedCounter DamagedCounter { get; }
		SkillApplyInformation SkillApplyInformation { get; }
		bool EquelsID(IBattleCardUniqueID other);
	}
}
