/*
 * Keeps one card's skill-given state in a few tables: a string-keyed counter per counted ability,
 * an attack limit per giving skill, lists of untouchable, reflection and blocked-fanfare types,
 * and damage and heal records keyed by turn. The Give and Deprive methods change a table and then
 * return _card.CreateIconUpdateVfx(), except the random-value setters, which return NullVfx. The
 * force-berserk pair also collects an effect from every OnGiveCombatValueModifire handler. The
 * properties read the tables directly, and the copy constructor carries every table except the
 * saved targets to another card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The abilities that skills have given a card (rush, quick, guard, bane, ward ...) and the
	/// values they set on it. Each Give raises a counter and each Deprive lowers it, so an ability
	/// lasts while any skill still gives it; a ForceDeprive (the card lost its skills) clears it.
	/// Each call returns the effect that shows the change.
	/// </summary>
	public class SkillApplyInformation
	{
		readonly BattleCardBase _card;
		/// <summary>
		/// Ability name to the number of skills now giving it; the ability is on while the number
		/// is above 0. A key deprived down to 0 stays in the table until a ForceDeprive removes it.
		/// For example, GiveGuard twice and then DepriveGuard once leaves 1, so IsGuard stays true.
		/// </summary>
		readonly Dictionary<string, int> _counts = new Dictionary<string, int>();
		/// <summary>
		/// The attack limit set by each giving skill, with one entry per skill.
		/// </summary>
		readonly Dictionary<SkillBase, int> _attackCounts = new Dictionary<SkillBase, int>();
		/// <summary>
		/// One entry per give, so duplicates are allowed; a Deprive drops one occurrence and a
		/// force deprive drops every occurrence of that type.
		/// </summary>
		readonly List<string> _untouchableTypes = new List<string>();
		readonly List<string> _reflectionTargets = new List<string>();
		readonly List<string> _cantActivateFanfareTypes = new List<string>();
		/// <summary>
		/// Every recorded damage amount in order, without its turn.
		/// </summary>
		readonly List<int> _damageLog = new List<int>();
		/// <summary>
		/// Pairs of (turn, amount), read only through InTurn.
		/// </summary>
		readonly List<KeyValuePair<int, int>> _turnDamages = new List<KeyValuePair<int, int>>();
		readonly List<KeyValuePair<int, int>> _turnHeals = new List<KeyValuePair<int, int>>();
		/// <summary>
		/// The cards kept by SaveTarget for LoadTargetList; the copy constructor does not carry
		/// them over.
		/// </summary>
		readonly List<BattleCardBase> _loadTargets = new List<BattleCardBase>();

		const string RUSH = "rush";
		const string QUICK = "quick";
		const string GUARD = "guard";
		const string KILLER = "killer";
		const string DRAIN = "drain";
		const string SNEAK = "sneak";
		const string IGNORE_GUARD = "ignore_guard";
		const string INDESTRUCTIBLE = "indestructible";
		const string REMOVE_BY_BANISH = "remove_by_banish";
		const string REMOVE_BY_DESTROY = "remove_by_destroy";
		const string TURN_START_FIXED_PP = "turn_start_fixed_pp";
		const string FORCE_BERSERK = "force_berserk";

		public SkillApplyInformation(BattleCardBase card)
		{
			_card = card;
		}

		/// <summary>
		/// The abilities and values of source, for the copy of its card.
		/// </summary>
		public SkillApplyInformation(BattleCardBase card, SkillApplyInformation source) : this(card)
		{
			// Entries are copied one by one so that later gives and deprives on either card do not
			// reach the other. The two int arrays below are assigned as references, so both cards
			// share the same array objects. Event handlers are not copied.
			foreach (var count in source._counts)
			{
				_counts.Add(count.Key, count.Value);
			}
			foreach (var attackCount in source._attackCounts)
			{
				_attackCounts.Add(attackCount.Key, attackCount.Value);
			}
			_untouchableTypes.AddRange(source._untouchableTypes);
			_reflectionTargets.AddRange(source._reflectionTargets);
			_cantActivateFanfareTypes.AddRange(source._cantActivateFanfareTypes);
			_damageLog.AddRange(source._damageLog);
			_turnDamages.AddRange(source._turnDamages);
			_turnHeals.AddRange(source._turnHeals);
			SkillRandomArray = source.SkillRandomArray;
			SkillRandomCount = source.SkillRandomCount;
			SkillGenericValueArray = source.SkillGenericValueArray;
			IsTrigger = source.IsTrigger;
			IsDontConsumeNecromance = source.IsDontConsumeNecromance;
			IsShortageDeckWin = source.IsShortageDeckWin;
			IsShieldAttack = source.IsShieldAttack;
			IsIndependent = source.IsIndependent;
			IsForceAttackUnit = source.IsForceAttackUnit;
			IsSkillCantAtkUnit = source.IsSkillCantAtkUnit;
			IsSkillCantAtkUnitNotHasGuard = source.IsSkillCantAtkUnitNotHasGuard;
		}

		/// <summary>
		/// Raised with the new berserk state when a skill changes a leader's combat values.
		/// </summary>
		public event Func<bool, VfxBase> OnGiveCombatValueModifire;

		public int[] SkillRandomArray { get; private set; }
		public int SkillRandomCount { get; private set; }
		public int[] SkillGenericValueArray { get; set; }
		public bool IsTrigger { get; set; }
		public bool IsDontConsumeNecromance { get; set; }
		public bool IsShortageDeckWin { get; set; }
		public bool IsShieldAttack { get; set; }
		public bool IsIndependent { get; set; }
		public bool IsForceAttackUnit { get; set; }
		public bool IsSkillCantAtkUnit { get; set; }
		public bool IsSkillCantAtkUnitNotHasGuard { get; set; }
		/// <summary>
		/// True for any untouchable type at all, while CantBeFocusedSpell needs the spell type
		/// itself.
		/// </summary>
		public bool CantBeFocusedSkill { get { return _untouchableTypes.Count > 0; } }
		public bool CantBeFocusedSpell { get { return _untouchableTypes.Contains(Skill_untouchable.UNTOUCHBLE_TYPE_SPELL); } }

		public bool IsRush { get { return Has(RUSH); } }
		public bool IsQuick { get { return Has(QUICK); } }
		public bool IsGuard { get { return Has(GUARD); } }
		public bool IsKiller { get { return Has(KILLER); } }
		public bool IsDrain { get { return Has(DRAIN); } }
		public bool IsSneak { get { return Has(SNEAK); } }
		public bool IsIgnoreGuard { get { return Has(IGNORE_GUARD); } }
		public bool IsIndestructible { get { return Has(INDESTRUCTIBLE); } }
		public bool IsBanishByDestroy { get { return Has(REMOVE_BY_BANISH); } }
		public bool IsDestroyByBanish { get { return Has(REMOVE_BY_DESTROY); } }
		public bool IsTurnStartFixedPP { get { return Has(TURN_START_FIXED_PP); } }
		/// <summary>
		/// The raw number of skills now forcing berserk.
		/// </summary>
		public int ForceBerserkCount { get { return Count(FORCE_BERSERK); } }
		public bool IsForceBerserk { get { return ForceBerserkCount > 0; } }
		public bool IsReflection { get { return _reflectionTargets.Count > 0; } }

		/// <summary>
		/// The number of abilities and values skills have given the card.
		/// </summary>
		public int BuffCount
		{
			// An ability counts once however many skills give it, and a key left at 0 counts for
			// nothing. Every attack-limit skill and every list entry counts, duplicates included.
			// For example, guard given twice plus two reflection entries gives 1 + 2 = 3.
			get { return _counts.Values.Count(c => c > 0) + _attackCounts.Count + _untouchableTypes.Count + _reflectionTargets.Count + _cantActivateFanfareTypes.Count; }
		}

		/// <summary>
		/// The attack limit given by attack count skills, the last given one winning; 0 when none.
		/// </summary>
		public int GivenAttackCount { get { return _attackCounts.Count > 0 ? _attackCounts.Values.Last() : 0; } }

		public bool IsCantActivateFanfare(string type)
		{
			// An "all" entry blocks every fanfare type.
			return _cantActivateFanfareTypes.Contains("all") || _cantActivateFanfareTypes.Contains(type);
		}

		/// <summary>
		/// Whether a leader's effect keeps the card from being played.
		/// </summary>
		public bool IsCantPlay(BattleCardBase card)
		{
			// The filters belong to the card this information describes, and the card passed in is
			// tested against them. The result is false when there are no filters.
			return _card.CantPlayFilters.Any(f => f.CheckCantPlay(card));
		}

		bool Has(string key)
		{
			return Count(key) > 0;
		}

		int Count(string key)
		{
			int count;
			// A name never given reads as 0.
			return _counts.TryGetValue(key, out count) ? count : 0;
		}

		VfxBase Give(string key)
		{
			// Works from Count, so the first give of a name sets it to 1.
			_counts[key] = Count(key) + 1;
			return _card.CreateIconUpdateVfx();
		}

		VfxBase Deprive(string key)
		{
			// Stops at 0, so deprives beyond the gives never go negative; the key stays at 0.
			if (Count(key) > 0)
			{
				_counts[key] = Count(key) - 1;
			}
			return _card.CreateIconUpdateVfx();
		}

		VfxBase ForceDeprive(string key)
		{
			// Removing the key drops every give at once; a later Give starts again from 1.
			_counts.Remove(key);
			return _card.CreateIconUpdateVfx();
		}

		/// <summary>
		/// Gives, takes back or clears an ability by its skill name (guard, killer, shield ...).
		/// </summary>
		public VfxBase GiveAbility(string ability) { return Give(ability); }
		public VfxBase DepriveAbility(string ability) { return Deprive(ability); }
		public VfxBase ForceDepriveAbility(string ability) { return ForceDeprive(ability); }
		public bool HasAbility(string ability) { return Has(ability); }
		/// <summary>
		/// Uses the same counter table under literal names, so GiveAbility("shield") turns this on.
		/// </summary>
		public bool IsShield { get { return Has("shield"); } }
		public bool IsNotBeAttacked { get { return Has("not_be_attacked"); } }

		public VfxBase GiveRush() { return Give(RUSH); }
		public VfxBase DepriveRush() { return Deprive(RUSH); }
		public VfxBase ForceDepriveRush() { return ForceDeprive(RUSH); }
		public VfxBase GiveQuick() { return Give(QUICK); }
		public VfxBase DepriveQuick() { return Deprive(QUICK); }
		public VfxBase ForceDepriveQuick() { return ForceDeprive(QUICK); }
		public VfxBase GiveGuard() { return Give(GUARD); }
		public VfxBase DepriveGuard() { return Deprive(GUARD); }
		public VfxBase GiveKiller() { return Give(KILLER); }
		public VfxBase DepriveKiller() { return Deprive(KILLER); }
		public VfxBase GiveDrain() { return Give(DRAIN); }
		public VfxBase DepriveDrain() { return Deprive(DRAIN); }
		public VfxBase GiveSneak() { return Give(SNEAK); }
		public VfxBase DepriveSneak() { return Deprive(SNEAK); }
		public VfxBase GiveIgnoreGuard() { return Give(IGNORE_GUARD); }
		public VfxBase DepriveIgnoreGuard() { return Deprive(IGNORE_GUARD); }
		public VfxBase GiveIndestructible() { return Give(INDESTRUCTIBLE); }
		public VfxBase DepriveIndestructible() { return Deprive(INDESTRUCTIBLE); }
		public VfxBase GiveRemoveByBanish() { return Give(REMOVE_BY_BANISH); }
		public VfxBase DepriveRemoveByBanish() { return Deprive(REMOVE_BY_BANISH); }
		public VfxBase GiveRemoveByDestroy() { return Give(REMOVE_BY_DESTROY); }
		public VfxBase DepriveRemoveByDestroy() { return Deprive(REMOVE_BY_DESTROY); }
		public VfxBase GiveTurnStartFixedPP() { return Give(TURN_START_FIXED_PP); }
		public VfxBase DepriveTurnStartFixedPP() { return Deprive(TURN_START_FIXED_PP); }

		public VfxBase GiveForceBerserk()
		{
			// Both arguments are evaluated here in order, so the counter is already raised when
			// the handlers are called and they receive the new IsForceBerserk.
			return SequentialVfxPlayer.Create(Give(FORCE_BERSERK), CombatValueModified());
		}

		public VfxBase DepriveForceBerserk()
		{
			// The handlers receive false only when the count reaches 0; after two gives and one
			// deprive they still receive true.
			return SequentialVfxPlayer.Create(Deprive(FORCE_BERSERK), CombatValueModified());
		}

		VfxBase CombatValueModified()
		{
			var result = SequentialVfxPlayer.Create();
			if (OnGiveCombatValueModifire != null)
			{
				// Each handler is called on its own so that every returned effect is registered,
				// because invoking a multicast delegate directly keeps only the last return value.
				foreach (Func<bool, VfxBase> handler in OnGiveCombatValueModifire.GetInvocationList())
				{
					result.Register(handler(IsForceBerserk));
				}
			}
			return result;
		}

		/// <summary>
		/// Sets how many times the card may attack in a turn, as long as the skill lasts.
		/// </summary>
		public VfxBase GiveAttackCount(SkillBase skill, int attackCount)
		{
			// One entry per skill, so giving again from the same skill replaces its value instead
			// of adding a second limit.
			_attackCounts.Remove(skill);
			_attackCounts[skill] = attackCount;
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase DepriveAttackCount(SkillBase skill)
		{
			_attackCounts.Remove(skill);
			_card.ClampAttackCount();
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase ForceDepriveAttackCount()
		{
			_attackCounts.Clear();
			_card.ClampAttackCount();
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase GiveUntouchable(string type)
		{
			_untouchableTypes.Add(type);
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase DepriveUntouchable(string type)
		{
			// List.Remove drops only the first occurrence, so a type given twice needs two
			// deprives.
			_untouchableTypes.Remove(type);
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase FourceDepriveUntouchable(string type)
		{
			// RemoveAll drops every occurrence of the type in one call.
			_untouchableTypes.RemoveAll(t => t == type);
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase GiveReflection(string target)
		{
			_reflectionTargets.Add(target);
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase DepriveReflection(string target)
		{
			_reflectionTargets.Remove(target);
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase ForceDepriveReflection()
		{
			// Clears every target, not only the targets of one type.
			_reflectionTargets.Clear();
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase GiveCantActivateFanfare(string type)
		{
			_cantActivateFanfareTypes.Add(type);
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase DepriveCantActivateFanfare(string type)
		{
			_cantActivateFanfareTypes.Remove(type);
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase ForceDepriveCantActivateFanfare(string type)
		{
			_cantActivateFanfareTypes.RemoveAll(t => t == type);
			return _card.CreateIconUpdateVfx();
		}

		public VfxBase GiveSkillRandomArray(int[] randomArray)
		{
			// Only stores the values; no icon changes, so the returned effect is empty.
			SkillRandomArray = randomArray;
			return NullVfx.GetInstance();
		}

		public VfxBase GiveSkillRandomCount(int count)
		{
			SkillRandomCount = count;
			// Also overwrites SkillGenericValueArray with a one-element array, so a count of 3
			// gives { 3 }.
			SkillGenericValueArray = new[] { count };
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Records damage and healing for the turn filters and the last life value.
		/// </summary>
		public void RecordDamage(int turn, int damage)
		{
			_turnDamages.Add(new KeyValuePair<int, int>(turn, damage));
			// The damage also goes to the turn-less log.
			_damageLog.Add(damage);
		}

		public void RecordHeal(int turn, int heal)
		{
			_turnHeals.Add(new KeyValuePair<int, int>(turn, heal));
		}

		public int GetLastLife()
		{
			// Reads the card's current Life, not the recorded damage.
			return _card.Life;
		}

		public int GetSpecificTurnDamageValue(IReadOnlyBattleCardInfo card, string target, int turnOffset)
		{
			// Sums the amounts of the records for the chosen turn, while the Count variants give
			// the number of records.
			return InTurn(_turnDamages, turnOffset).Sum(p => p.Value);
		}

		public int GetSpecificTurnDamageCount(IReadOnlyBattleCardInfo card, string target, int turnOffset)
		{
			return InTurn(_turnDamages, turnOffset).Count();
		}

		public int GetSpecificTurnHealValue(IReadOnlyBattleCardInfo card, string target, int turnOffset)
		{
			return InTurn(_turnHeals, turnOffset).Sum(p => p.Value);
		}

		public int GetSpecificTurnHealCount(IReadOnlyBattleCardInfo card, string target, int turnOffset)
		{
			return InTurn(_turnHeals, turnOffset).Count();
		}

		IEnumerable<KeyValuePair<int, int>> InTurn(List<KeyValuePair<int, int>> list, int turnOffset)
		{
			// The turn looked at is the current turn minus turnOffset, so offset 0 is this turn.
			// With CurrentTurn 5 and offset 1, only records keyed 4 match. A card without a player
			// matches turn 0.
			int turn = _card.SelfBattlePlayer == null ? 0 : _card.SelfBattlePlayer.BattleMgr.CurrentTurn - turnOffset;
			return list.Where(p => p.Key == turn);
		}

		public void SaveTarget(IEnumerable<BattleCardBase> cards)
		{
			// Cleared first, so each save replaces the earlier set instead of adding to it.
			_loadTargets.Clear();
			_loadTargets.AddRange(cards);
		}

		public IEnumerable<IReadOnlyBattleCardInfo> LoadTargetList()
		{
			// Returns a copy, so a later SaveTarget does not change a list already handed out.
			return _loadTargets.ToList();
		}

		/// <summary>
		/// The resident effects of the card's skills end (the card leaves play).
		/// </summary>
		public VfxBase AllSkillEffectStop(bool isForce)
		{
			var result = ParallelVfxPlayer.Create();
			// Only skills already started are stopped, and their stop effects play in parallel.
			foreach (var skill in _card.Skills.Where(s => s.IsStarted))
			{
				result.Register(skill.Stop());
			}
			return result;
		}

		/// <summary>
		/// The always-on effects of the card start as it enters play.
		/// </summary>
		public VfxBase AllSkillEffectStartOnSummon()
		{
			// Only returns the icon update effect; no table changes here.
			return _card.CreateIconUpdateVfx();
		}

		/// <summary>
		/// The views of the effects are shown again after a recovery.
		/// </summary>
		public VfxBase AllSkillEffectRestart()
		{
			return _card.CreateIconUpdateVfx();
		}
	}
}
