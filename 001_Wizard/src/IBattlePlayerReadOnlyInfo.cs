/*
 * Gives skill conditions and target filters, through getters only, one side's turn flags,
 * play-point counts, per-turn counters and its cards grouped by zone or by what happened to them.
 * Each group is a sequence of IReadOnlyBattleCardInfo.
 */
using System.Collections.Generic;
using Wizard.Battle;

/// <summary>
/// What skill conditions and target filters may read of one side of the battle.
/// </summary>
public interface IBattlePlayerReadOnlyInfo
{
	bool IsPlayer { get; }
	bool IsSelfTurn { get; }
	int Pp { get; }
	int PpTotal { get; }
	int TurnPlayCardCount { get; }
	int TurnNecromanceCount { get; }
	IReadOnlyBattleCardInfo SkillInfoClass { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDeckCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHandCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInPlayCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoClassAndInPlayCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoCemeterys { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoBanishCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoNecromanceZoneCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHealingCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillSummonedCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoEvolvedCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoLastWordCards { get; }
	/// <summary>
	/// Unlike the other members, which each return one flat sequence of cards, this returns a
	/// sequence of sequences.
	/// </summary>
	IEnumerable<IEnumerable<IReadOnlyBattleCardInfo>> SkillInfoLastTargets { get; }
}
