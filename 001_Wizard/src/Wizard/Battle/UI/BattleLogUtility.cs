/*
 * Turns battle events into localized log sentences: almost every builder fetches a template from
 * Data.SystemText by key and fills its placeholders with card names, signed numbers or nested
 * template text. SetupStatic must run first, because BuildTextGain and BuildTextCantAttack read
 * lookup tables it creates and would hit null dictionaries otherwise. When a skill targets a card
 * in the opponent's hand, several builders switch to a longer template that adds the player side,
 * target description and location from GetPlayerAndPlace and GetSkillTargetPlayerText. Numeric
 * buffs are signed through GetBuffValueStringFormatted.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Wizard.Battle.UI
{
	/// <summary>
	/// Static helpers only; its sole shared state is the three lookup tables that SetupStatic fills
	/// once.
	/// </summary>
	public class BattleLogUtility
	{
		/// <summary>
		/// Guards SetupStatic so the tables are built once; later calls return at once, which also
		/// keeps Dictionary.Add from throwing on keys already present.
		/// </summary>
		private static bool _isInitializedStatic;
		/// <summary>
		/// Maps each gain type to a lambda producing the inner text that BuildTextGain wraps; the
		/// lambdas ignore whichever of gainFrom, val1 and skill they do not need.
		/// </summary>
		private static Dictionary<SkillGainType, FuncGetGainText> _gainTextFunc;
		/// <summary>
		/// Maps each cannot-attack reason to a parameterless text producer read by
		/// BuildTextCantAttack.
		/// </summary>
		private static Dictionary<CantAttackType, FuncGetCantAttackText> _cantAttackTextFunc;
		/// <summary>
		/// Keyed by the concrete runtime Type of a skill, so a Skill_ class and its Network
		/// counterpart each need their own entry, both pointing to the same builder kind.
		/// </summary>
		private static Dictionary<Type, BattleLogTextBuilderAttachSkill> _attachSkillTextFunc;

		private const string NETWORK_SKILL_PREFIX = "Network";
		/// <summary>
		/// Joins a card name to its count in GetCardWithCountText, e.g. a name followed by ×3.
		/// </summary>
		public const char CARD_COUNT_CHAR = '×';

		/// <summary>
		/// Signature shared by every gain-text lambda: source card, one integer parameter whose
		/// meaning depends on the gain type, and the skill that caused the gain.
		/// </summary>
		private delegate string FuncGetGainText(BattleCardBase gainFrom, int val1, SkillBase skill);
		private delegate string FuncGetCantAttackText();

		/// <summary>
		/// Builds all three tables; the capacities passed (36 and 5) only presize the dictionaries,
		/// and entries beyond them still fit.
		/// </summary>
		public static void SetupStatic()
		{
			if (_isInitializedStatic) return;
			
			_gainTextFunc = new Dictionary<SkillGainType, FuncGetGainText>(36);
			// Several types, this one included, map to an empty string, so BuildTextGain still
			// returns the wrapping template but with nothing inserted.
			_gainTextFunc.Add(SkillGainType.Unknown, (gainFrom, val1, skill) => { return string.Empty; });
			_gainTextFunc.Add(SkillGainType.AbsoluteGuard, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0006"); });
			_gainTextFunc.Add(SkillGainType.NotBeAttacked, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0007"); });
			_gainTextFunc.Add(SkillGainType.Weaponized, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0008"); });
			_gainTextFunc.Add(SkillGainType.AttackUp, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0009"); });
			_gainTextFunc.Add(SkillGainType.Retaliation, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0010"); });
			_gainTextFunc.Add(SkillGainType.Virulent, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0011"); });
			_gainTextFunc.Add(SkillGainType.Drain, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0012"); });
			_gainTextFunc.Add(SkillGainType.Rush, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0013"); });
			// The format gives an explicit sign and shows zero as +0: val1 = 2 gives +2, -1 gives
			// -1, 0 gives +0.
			_gainTextFunc.Add(SkillGainType.DestroyAttackCountUp, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0014", new string[] { val1.ToString("+#;-#;+0") }); });
			// This template receives two empty arguments, so both of its placeholders are filled
			// with nothing.
			_gainTextFunc.Add(SkillGainType.DestroyAttackCountReset, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0015", new string[] { string.Empty, string.Empty }); });
			_gainTextFunc.Add(SkillGainType.CantGuard, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0016"); });
			_gainTextFunc.Add(SkillGainType.Quick, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0123"); });
			_gainTextFunc.Add(SkillGainType.AbsoluteIgnoreGuard, (gainFrom, val1, skill) => { return string.Empty; });
			_gainTextFunc.Add(SkillGainType.Sneak, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0017"); });
			_gainTextFunc.Add(SkillGainType.Protection, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0018", new string[] { val1.ToString() }); });
			_gainTextFunc.Add(SkillGainType.Killer, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0019"); });
			_gainTextFunc.Add(SkillGainType.Longevity, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0020"); });
			_gainTextFunc.Add(SkillGainType.CantAttack, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0070"); });
			_gainTextFunc.Add(SkillGainType.CantAttackToPlayer, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0071"); });
			_gainTextFunc.Add(SkillGainType.CantBeAttacked, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0072"); });
			_gainTextFunc.Add(SkillGainType.CantBeTargeted, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0073"); });
			_gainTextFunc.Add(SkillGainType.CantPlay, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0074"); });
			// The template gets the next count, the current count and an empty third argument:
			// val1 = 2 yields 3, 2 and empty.
			_gainTextFunc.Add(SkillGainType.ChangePlayCount, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0045", new string[] { (val1 + 1).ToString(), val1.ToString(), string.Empty }); });
			// Passes the skill target text, then val1 minus one, then val1: val1 = 5 yields
			// target, 4, 5. Needs a non-null skill for the target text.
			_gainTextFunc.Add(SkillGainType.SetLife, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0146", new string[] { BattleLogTextBuilderAttachSkill._GetSkillTarget(skill, false), (val1 - 1).ToString(), val1.ToString() }); });
			_gainTextFunc.Add(SkillGainType.MakeDisappear, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0098"); });
			_gainTextFunc.Add(SkillGainType.AddDamageToPlayer, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0199", new string[] { val1.ToString() }); });
			// Unlike the other lambdas this one checks skill for null and then inserts an empty
			// period instead of asking the attach-skill builder for one.
			_gainTextFunc.Add(SkillGainType.CantPlayByPlayerAbility, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0104", new string[] { skill == null ? string.Empty : BattleLogTextBuilderAttachSkill._GetSkillPeriod(skill, false) }); });
			_gainTextFunc.Add(SkillGainType.CantPlayOpponentSpell, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0105"); });
			_gainTextFunc.Add(SkillGainType.CantChangeClan, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0106"); });
			_gainTextFunc.Add(SkillGainType.FixCostUp, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0109", new string[] { val1.ToString() }); });
			_gainTextFunc.Add(SkillGainType.NotGetDamageBySpell, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0135"); });
			_gainTextFunc.Add(SkillGainType.CharacteristicNoStack, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0145"); });
			_gainTextFunc.Add(SkillGainType.LoseLastWords, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0201"); });
			_gainTextFunc.Add(SkillGainType.RobLastWords, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0203"); });
			_gainTextFunc.Add(SkillGainType.CantCostUpByPoison, (gainFrom, val1, skill) => { return string.Empty; });
			// Guard and IgnoreGuard reuse the same keys as NotBeAttacked and Weaponized above, so
			// those pairs log identical text.
			_gainTextFunc.Add(SkillGainType.Guard, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0007"); });
			_gainTextFunc.Add(SkillGainType.IgnoreGuard, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0008"); });
			_gainTextFunc.Add(SkillGainType.ShieldAll, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0015"); });
			_gainTextFunc.Add(SkillGainType.AttackCount, (gainFrom, val1, skill) => { return Data.SystemText.Get("BattleLog_0018", new string[] { val1.ToString() }); });
			_gainTextFunc.Add(SkillGainType.Untouchable, (gainFrom, val1, skill) => { return string.Empty; });
			_gainTextFunc.Add(SkillGainType.RemoveByDestroy, (gainFrom, val1, skill) => { return string.Empty; });
			_gainTextFunc.Add(SkillGainType.CantActivateFanfare, (gainFrom, val1, skill) => { return string.Empty; });
			_gainTextFunc.Add(SkillGainType.TurnStartFixedPP, (gainFrom, val1, skill) => { return string.Empty; });
			_gainTextFunc.Add(SkillGainType.Reflection, (gainFrom, val1, skill) => { return string.Empty; });

			_cantAttackTextFunc = new Dictionary<CantAttackType, FuncGetCantAttackText>(5);
			// Unknown yields an empty string directly, not a template with an empty insertion as
			// the gain table does.
			_cantAttackTextFunc.Add(CantAttackType.Unknown, () => { return string.Empty; });
			_cantAttackTextFunc.Add(CantAttackType.Fatigue, () => { return Data.SystemText.Get("BattleLog_0021"); });
			_cantAttackTextFunc.Add(CantAttackType.NotBeAttacked, () => { return Data.SystemText.Get("BattleLog_0022"); });
			// Fills the outer template with another looked-up text, the same key
			// GetSkillTargetPlayerText uses for the non-self side.
			_cantAttackTextFunc.Add(CantAttackType.SelfEvoByOpponentSpell, () => { return Data.SystemText.Get("BattleLog_0124", new string[] { Data.SystemText.Get("BattleLog_0219") }); });
			_cantAttackTextFunc.Add(CantAttackType.SelfCountPlayer, () => { return Data.SystemText.Get("BattleLog_0023"); });

			_attachSkillTextFunc = new Dictionary<Type, BattleLogTextBuilderAttachSkill>();
			_attachSkillTextFunc.Add(typeof(Skill_summon_token), new BattleLogTextBuilderAttachSummonToken());
			_attachSkillTextFunc.Add(typeof(Skill_summon_card), new BattleLogTextBuilderAttachSummonCard());
			_attachSkillTextFunc.Add(typeof(Skill_token_draw), new BattleLogTextBuilderAttachTokenDraw());
			_attachSkillTextFunc.Add(typeof(Skill_destroy), new BattleLogTextBuilderAttachDestroy());
			_attachSkillTextFunc.Add(typeof(Skill_return_card), new BattleLogTextBuilderAttachReturnCard());
			_attachSkillTextFunc.Add(typeof(Skill_draw), new BattleLogTextBuilderAttachDraw());
			_attachSkillTextFunc.Add(typeof(Skill_cost_change), new BattleLogTextBuilderAttachCostChange());
            // The Network variant must be listed separately because lookups match the exact Type,
            // not a base class.
            _attachSkillTextFunc.Add(typeof(NetworkSkill_cost_change), new BattleLogTextBuilderAttachCostChange());
            _attachSkillTextFunc.Add(typeof(Skill_banish), new BattleLogTextBuilderAttachBanish());
			_attachSkillTextFunc.Add(typeof(Skill_damage), new BattleLogTextBuilderAttachDamage());
			_attachSkillTextFunc.Add(typeof(Skill_add_damage), new BattleLogTextBuilderAttachAddDamage());
			_attachSkillTextFunc.Add(typeof(Skill_damage_cut), new BattleLogTextBuilderAttachDamageCut());
			_attachSkillTextFunc.Add(typeof(Skill_powerup), new BattleLogTextBuilderAttachPowerUp());
			_attachSkillTextFunc.Add(typeof(Skill_discard), new BattleLogTextBuilderAttachDiscard());
			_attachSkillTextFunc.Add(typeof(Skill_attach_skill), new BattleLogTextBuilderAttachAttachSkill());
			_attachSkillTextFunc.Add(typeof(Skill_heal), new BattleLogTextBuilderAttachHeal());
			_attachSkillTextFunc.Add(typeof(Skill_rush), new BattleLogTextBuilderAttachRush());
            _attachSkillTextFunc.Add(typeof(NetworkSkill_rush), new BattleLogTextBuilderAttachRush());
            _attachSkillTextFunc.Add(typeof(Skill_pp_modifier), new BattleLogTextBuilderAttachPpModifier());
			_attachSkillTextFunc.Add(typeof(Skill_drain), new BattleLogTextBuilderAttachDrain());
			_attachSkillTextFunc.Add(typeof(Skill_ignore_guard), new BattleLogTextBuilderAttachIgnoreGuard());
			_attachSkillTextFunc.Add(typeof(Skill_not_be_attacked), new BattleLogTextBuilderAttachNotBeAttacked());
			_attachSkillTextFunc.Add(typeof(Skill_quick), new BattleLogTextBuilderAttachQuick());
			_attachSkillTextFunc.Add(typeof(Skill_sneak), new BattleLogTextBuilderAttachSneak());
			_attachSkillTextFunc.Add(typeof(Skill_guard), new BattleLogTextBuilderAttachGuard());
			_attachSkillTextFunc.Add(typeof(Skill_killer), new BattleLogTextBuilderAttachKiller());
			_attachSkillTextFunc.Add(typeof(Skill_update_deck), new BattleLogTextBuilderAttachUpdateDeck());
			_attachSkillTextFunc.Add(typeof(Skill_attack_by_life), new BattleLogTextBuilderAttachAttackByLife());
			_attachSkillTextFunc.Add(typeof(Skill_attack_count), new BattleLogTextBuilderAttachAttackCount());
			_attachSkillTextFunc.Add(typeof(Skill_possess_ep_modifier), new BattleLogTextBuilderAttachPossesEpModifier());
			_attachSkillTextFunc.Add(typeof(Skill_spell_charge), new BattleLogTextBuilderAttachSpellCharge());
			_attachSkillTextFunc.Add(typeof(Skill_cant_play), new BattleLogTextBuilderAttachCantPlay());
			_attachSkillTextFunc.Add(typeof(Skill_shield), new BattleLogTextBuilderAttachShield());
			_attachSkillTextFunc.Add(typeof(Skill_token_draw_modifier), new BattleLogTextBuilderAttachTokenDrawModifier());
			_attachSkillTextFunc.Add(typeof(Skill_evolve), new BattleLogTextBuilderAttachEvolve());
			_attachSkillTextFunc.Add(typeof(Skill_lose), new BattleLogTextBuilderAttachLose());
			_attachSkillTextFunc.Add(typeof(Skill_metamorphose), new BattleLogTextBuilderAttachMetamorphose());

			// Set only after every Add succeeds, so an exception during setup leaves the flag
			// false and the next call rebuilds the tables from scratch.
			_isInitializedStatic = true;
		}

		/// <summary>
		/// Class cards (the player characters) are named by a fixed player or enemy text rather
		/// than their card name; every other card uses its base parameter name.
		/// </summary>
		public static string GetCardName(BattleCardBase card)
		{
			if (card.IsClass)
			{
				return Data.SystemText.Get(card.IsPlayer ? "BattleLog_0003" : "BattleLog_0004");
			}
			else
			{
				return card.BaseParameter.CardName;
			}
		}

		/// <summary>
		/// Adds the count only above one: num = 3 gives name×3, while 1, 0 or a negative count
		/// gives just the name.
		/// </summary>
		public static string GetCardWithCountText(BattleCardBase card, int num)
		{
			if (num > 1)
				return GetCardName(card) + CARD_COUNT_CHAR + num.ToString();
			else
				return GetCardName(card);			
		}

		/// <summary>
		/// True only for a dead card that is not a class card, so a defeated class card never
		/// produces a death entry here.
		/// </summary>
		public static bool IsAddLogDeath(BattleCardBase card)
		{
			if (!card.IsDead) return false;
			if (card.IsClass) return false;
			return true;
		}

		/// <summary>
		/// Only a SelfBattlePlayerFilter counts as self; any other filter, or none, selects the
		/// other key.
		/// </summary>
		public static string GetSkillTargetPlayerText(SkillBase skill)
		{
			return skill.ApplyBattlePlayerFilter is SelfBattlePlayerFilter ?
				Data.SystemText.Get("BattleLog_0218"):
				Data.SystemText.Get("BattleLog_0219");
		}

		/// <summary>
		/// The turn number comes from the player's or the enemy's own counter, so each side's turns
		/// are numbered separately.
		/// </summary>
		public static string BuildTextTurn(bool isSelfTurn)
		{
			int turn = isSelfTurn ? BattleMgrBase.GetIns().BattlePlayer.Turn : BattleMgrBase.GetIns().BattleEnemy.Turn;

			string retText = string.Empty;
			// Spectating a live match uses a separate pair of templates; a replay, even when also
			// flagged as watching, falls through to the normal pair.
			if (GameMgr.GetIns().IsWatchBattle && !GameMgr.GetIns().IsReplayBattle)
			{
				retText = Data.SystemText.Get(
					isSelfTurn ? "BattleLog_0221" : "BattleLog_0222",
					new string[] { turn.ToString() });
			}
			else
			{
				retText = Data.SystemText.Get(
					isSelfTurn ? "BattleLog_0001" : "BattleLog_0002",
					new string[] { turn.ToString() });
			}
			return retText;
		}

		public static string BuildTextCost(int cost)
		{
			return Data.SystemText.Get("BattleLog_0141", new string[] { cost.ToString() });
		}

		/// <summary>
		/// Zero cards exchanged has its own template with no number; any other count, including a
		/// negative one, is inserted as is.
		/// </summary>
		public static string BuildTextMulliganChanged(int changedNum)
		{
			if (changedNum == 0)
			{
				return Data.SystemText.Get("BattleLog_0079");
			}
			else
			{
				return Data.SystemText.Get("BattleLog_0080", new string[] { changedNum.ToString() });
			}
		}

		/// <summary>
		/// The third argument switches between two wordings depending on whether the card is a
		/// unit, and every non-unit card gets the second one.
		/// </summary>
		public static string BuildTextSummon(BattleCardBase card, int summonCount)
		{
			string countText = summonCount.ToString();
			string summonText = string.Empty;
			if (card.IsUnit)
				summonText = Data.SystemText.Get("BattleLog_0211");
			else
				summonText = Data.SystemText.Get("BattleLog_0212");
			return Data.SystemText.Get("BattleLog_0250", new string[] { GetCardName(card), countText, summonText });
		}

		/// <summary>
		/// Spells get one template and every other card type another, both filled only with the
		/// card name.
		/// </summary>
		public static string BuildTextPlay(BattleCardBase card)
		{
			if (card.IsSpell)
				return Data.SystemText.Get("BattleLog_0024", new string[] { GetCardName(card) });
			else
				return Data.SystemText.Get("BattleLog_0025", new string[] { GetCardName(card) });
		}

		public static string BuildTextEvolve()
		{
			return Data.SystemText.Get("BattleLog_0039");
		}

		/// <summary>
		/// Writes signed attack and life strings through the ref parameters. Zero prints as +0
		/// unless the value is negative or the matching isMinusZero flag is set, which turns a zero
		/// into -0; nonzero values are unaffected by the flag, e.g. 2 gives +2 and -3 gives -3
		/// either way.
		/// </summary>
		public static void GetBuffValueStringFormatted(int addAttack, int addLife, ref string retAttack, ref string retLife, bool isMinusZeroAttack = false, bool isMinusZeroLife = false)
		{
			string formattedAttack = addAttack < 0 || isMinusZeroAttack ? "+#;-#;-0" : "+#;-#;+0";
			string formattedLife = addLife < 0 || isMinusZeroLife ? "+#;-#;-0" : "+#;-#;+0";
			retAttack = addAttack.ToString(formattedAttack);
			retLife = addLife.ToString(formattedLife);
		}

		/// <summary>
		/// In the opponent-hand branch skill must be non-null, since GetSkillTargetPlayerText
		/// dereferences it; otherwise only the short template with the two signed values is
		/// returned.
		/// </summary>
		public static string BuildTextBuffInHandAdd(int addAttack, int addLife, SkillBase skill, bool isTargetInOpponentHand = false)
		{
			string formatted_String_Attack = string.Empty;
			string formatted_String_Life = string.Empty;
			GetBuffValueStringFormatted(addAttack, addLife, ref formatted_String_Attack, ref formatted_String_Life);
			if (isTargetInOpponentHand)
			{
				string skillTarget = BattleLogTextBuilderAttachSkill._GetSpecificCard(skill, true, true);
				string placeText = GetPlayerAndPlace(skill, SkillFilterCreator.ContentKeyword.hand);
				return Data.SystemText.Get("BattleLog_0223",
					new string[]
					{
						GetSkillTargetPlayerText(skill),
						Data.SystemText.Get("BattleLog_0206"),
						skillTarget,
						Data.SystemText.Get("BattleLog_0040", new string[] { formatted_String_Attack, formatted_String_Life}),
						placeText
					});
			}
			else
			{
				return Data.SystemText.Get("BattleLog_0086", new string[] { formatted_String_Attack, formatted_String_Life });
			}
		}

		/// <summary>
		/// Always uses the long deck template; the player side is chosen from skill's filter, not
		/// from isSelf.
		/// </summary>
		public static string BuildTextBuffInDeckAdd(SkillBase skill, bool isSelf, int addAttack, int addLife)
		{
			string attack = string.Empty;
			string life = string.Empty;
			GetBuffValueStringFormatted(addAttack, addLife, ref attack, ref life);
			string skillTarget = BattleLogTextBuilderAttachSkill._GetSpecificCard(skill, true, true);
			// Only an OpponentBattlePlayerFilter selects the op keyword, so a missing or other
			// filter counts as me, the reverse default of GetPlayerAndPlace which treats anything
			// but self as opponent.
			string selfOpString = skill.ApplyBattlePlayerFilter is OpponentBattlePlayerFilter ? SkillFilterCreator.ContentKeyword.op.ToStringCustom() : SkillFilterCreator.ContentKeyword.me.ToStringCustom();
			string skillConditionCharacter = BattleLogTextBuilderAttachSkill._ConvertSkillConditionCharacter(selfOpString);
			string placeText = GetPlayerAndPlace(skill, SkillFilterCreator.ContentKeyword.deck);
			string abilityBuffText = Data.SystemText.Get("BattleLog_0040", new string[] { attack, life});
			return Data.SystemText.Get("BattleLog_0223",
				new string[]
				{
					skillConditionCharacter,
					Data.SystemText.Get("BattleLog_0207"),
					skillTarget,
					abilityBuffText,
					placeText
				});
		}
		
		/// <summary>
		/// Returns the bare pair without a template, e.g. 2 and 0 give +2/+0, or +2/-0 with
		/// isMinusZeroLife set.
		/// </summary>
		public static string BuildTextBuffAdd(int addAttack, int addLife, bool isMinusZeroAttack = false, bool isMinusZeroLife = false)
        {
            string formattedAttack = string.Empty;
            string formattedLife = string.Empty;
			GetBuffValueStringFormatted(addAttack, addLife, ref formattedAttack, ref formattedLife, isMinusZeroAttack, isMinusZeroLife);
            return formattedAttack + "/" + formattedLife;
        }

        /// <summary>
        /// A value of -1 acts as a sentinel. Each stat uses the add value only when it is not -1
        /// and the gain value is -1; otherwise it uses the negated gain value. addAttack 2 with
        /// gainAttack -1 gives +2, while addAttack -1 with gainAttack 3 gives -3.
        /// </summary>
        public static string BuildTextBuffAdd(int addAttack, int addLife, int gainAttack, int gainLife)
        {
            string formattedAttack = string.Empty;
            string formattedLife = string.Empty;
            GetBuffValueStringFormatted(
				(addAttack != -1 && gainAttack == -1) ? addAttack : -gainAttack,
				(addLife != -1 && gainLife == -1) ? addLife : -gainLife,
				ref formattedAttack, 
				ref formattedLife);
			return Data.SystemText.Get("BattleLog_0040", new string[] { formattedAttack, formattedLife });
		}

		/// <summary>
		/// Plain concatenation with no template or sign handling: 2 and 3 give x2/x3.
		/// </summary>
		public static string BuildTextBuffMultiply(int multiplyAttack, int multiplyLife)
		{
			return "x" + multiplyAttack + "/x" + multiplyLife;
		}

		public static string BuildTextBuffSetAttack(int setAttack)
		{
			return Data.SystemText.Get("BattleLog_0042", new string[] { setAttack.ToString() });
		}

		/// <summary>
		/// Class cards use a separate set-life template from followers.
		/// </summary>
		public static string BuildTextBuffSetLife(int setLife, bool isClass)
		{
			return isClass ?
				Data.SystemText.Get("BattleLog_0157", new string[] { setLife.ToString() }) :
				Data.SystemText.Get("BattleLog_0043", new string[] { setLife.ToString() });
		}

		public static string BuildTextDamageCut(int cutAmount)
		{
			return Data.SystemText.Get("BattleLog_0044", new string[] { cutAmount.ToString() });
		}

		public static string BuildTextHeal(BattleCardBase healBefore, int healAmount)
		{
			return Data.SystemText.Get("BattleLog_0046", new string[] { healAmount.ToString() });
		}

		/// <summary>
		/// The amount is the life difference between the two snapshots, e.g. 5 before and 2 after
		/// gives 3; the name is taken from the before snapshot.
		/// </summary>
		public static string BuildTextDamage(BattleCardBase damageBefore, BattleCardBase damageAfter)
		{
			return Data.SystemText.Get("BattleLog_0047", new string[] { GetCardName(damageBefore), (damageBefore.Life - damageAfter.Life).ToString() });
		}

		public static string BuildTextDestroy(BattleCardBase destroyedCard)
		{
			return Data.SystemText.Get("BattleLog_0048");
		}

		public static string BuildTextBanish()
		{
			return Data.SystemText.Get("BattleLog_0049");
		}
		
		/// <summary>
		/// The opponent-hand branch looks the new card up by metamorphoseCardID instead of using
		/// newCard and needs a non-null skill; the other branch names both cards directly.
		/// </summary>
		public static string BuildTextMetamorphose(BattleCardBase newCard, BattleCardBase oldCard, SkillBase skill = null, bool isTargetInOpponentHand = false , int metamorphoseCardID = 0)
		{
			if (isTargetInOpponentHand)
			{
				string skillTarget = BattleLogTextBuilderAttachSkill._GetSpecificCard(skill, true, true);
				string newName = CardMaster.GetInstanceForBattle().GetCardParameterFromId(metamorphoseCardID).CardName;
				string placeText = GetPlayerAndPlace(skill, SkillFilterCreator.ContentKeyword.hand);
				return Data.SystemText.Get("BattleLog_0228",
					new string[]
					{
						GetSkillTargetPlayerText(skill),
						Data.SystemText.Get("BattleLog_0206"),
						skillTarget,
						Data.SystemText.Get("BattleLog_0231", new string[] { newName }),
						placeText
					});
			}
			else
			{
				return Data.SystemText.Get("BattleLog_0050", new string[] { GetCardName(oldCard), GetCardName(newCard) });
			}
		}

		public static string BuildTextUniteMaterial()
		{			
			return Data.SystemText.Get("BattleLog_0051");
		}

		public static string BuildTextAwake()
		{
			return Data.SystemText.Get("BattleLog_0052");
		}

		public static string BuildTextBerserk()
		{
			return Data.SystemText.Get("BattleLog_0053");
		}

		public static string BuildTextNecromance()
		{
			return Data.SystemText.Get("BattleLog_0054");
		}

		public static string BuildTextLose()
		{
			return Data.SystemText.Get("BattleLog_0085");
		}

		public static string BuildTextLoseLastWords()
		{
			return Data.SystemText.Get("BattleLog_0203");
		}

		public static string BuildTextRobLastWords()
		{
			return Data.SystemText.Get("BattleLog_0202");
		}

		/// <summary>
		/// The clan name is resolved from the enum's integer value; the opponent-hand branch nests
		/// the short clan template inside the longer one.
		/// </summary>
		public static string BuildTextChangeClan(Wizard.CardBasePrm.ClanType newClan, SkillBase skill, bool isTargetInOpponentHand = false)
		{
			string clanName = GameMgr.GetIns().GetDataMgr().GetClanNameByKey((int)newClan);
			if (isTargetInOpponentHand)
			{
				string skillTarget = BattleLogTextBuilderAttachSkill._GetSpecificCard(skill, true, true);
				string placeText = GetPlayerAndPlace(skill, SkillFilterCreator.ContentKeyword.hand);
				return Data.SystemText.Get("BattleLog_0227",
					new string[]
					{
						GetSkillTargetPlayerText(skill),
						Data.SystemText.Get("BattleLog_0206"),
						skillTarget,
						Data.SystemText.Get("BattleLog_0087", new string[] { clanName }),
						placeText
					});
			}
			else
			{
				return Data.SystemText.Get("BattleLog_0087", new string[] { clanName });
			}
		}

		/// <summary>
		/// Mirrors BuildTextChangeClan but resolves a tribe name and nests a different inner
		/// template.
		/// </summary>
		public static string BuildTextChangeTribe(Wizard.CardBasePrm.TribeType newTribe, SkillBase skill, bool isTargetInOpponentHand = false)
		{
			string tribeName = DataMgr.GetTribeNameByKey((int)newTribe);
			if (isTargetInOpponentHand)
			{
				string skillTarget = BattleLogTextBuilderAttachSkill._GetSpecificCard(skill, true, true);
				string placeText = GetPlayerAndPlace(skill, SkillFilterCreator.ContentKeyword.hand);
				return Data.SystemText.Get("BattleLog_0227",
					new string[]
					{
						GetSkillTargetPlayerText(skill),
						Data.SystemText.Get("BattleLog_0206"),
						skillTarget,
						Data.SystemText.Get("BattleLog_0088", new string[] { tribeName }),
						placeText
					});
			}
			else
			{
				return Data.SystemText.Get("BattleLog_0088", new string[] { tribeName });
			}
		}

		public static string BuildTextChangePlayCount(int cnt)
		{
			// Same signed format as elsewhere: 1 gives +1 and 0 gives +0.
			return Data.SystemText.Get("BattleLog_0096", new string[] { cnt.ToString("+#;-#;+0") });
		}

		/// <summary>
		/// Shares the spell-play template with BuildTextPlay, so both produce the same sentence for
		/// a card.
		/// </summary>
		public static string BuildTextTimingCallSkill(BattleCardBase card)
		{
			return Data.SystemText.Get("BattleLog_0024", new string[] { GetCardName(card) });
		}

		public static string BuildTextTimingWhenPlay(BattleCardBase card)
		{
			return Data.SystemText.Get("BattleLog_0055", new string[] { GetCardName(card) });
		}

		public static string BuildTextTimingWhenDestroy(BattleCardBase card)
		{
			return Data.SystemText.Get("BattleLog_0056", new string[] { GetCardName(card) });
		}

		public static string BuildTextTimingOther(BattleCardBase card)
		{
			return Data.SystemText.Get("BattleLog_0057", new string[] { GetCardName(card) });
		}

		/// <summary>
		/// Throws KeyNotFoundException for a gain type missing from the table and fails on a null
		/// table if SetupStatic has not run; the per-type text is always wrapped in the same outer
		/// template.
		/// </summary>
		public static string BuildTextGain(SkillGainType type, BattleCardBase gainFrom, int val1 = 0, SkillBase skill = null)
		{
			string gainText = _gainTextFunc[type](gainFrom, val1, skill);
			return Data.SystemText.Get("BattleLog_0005", new string[] { gainText });
		}

		/// <summary>
		/// Returns the table text unwrapped; it has the same setup and missing-key requirements as
		/// BuildTextGain.
		/// </summary>
		public static string BuildTextCantAttack(CantAttackType type)
		{
			return _cantAttackTextFunc[type]();
		}

		/// <summary>
		/// Picks a location phrase for deck, hand or play area on the self or opponent side; any
		/// other place yields an empty string.
		/// </summary>
		public static string GetPlayerAndPlace(SkillBase skill, SkillFilterCreator.ContentKeyword place)
		{
			bool isSelf = skill.ApplyBattlePlayerFilter is SelfBattlePlayerFilter;
			switch (place)
			{
				case SkillFilterCreator.ContentKeyword.deck:
					return Data.SystemText.Get(!isSelf ? "BattleLog_0245" : "BattleLog_0242");
				case SkillFilterCreator.ContentKeyword.hand:
					return Data.SystemText.Get(!isSelf ? "BattleLog_0244" : "BattleLog_0241");
				case SkillFilterCreator.ContentKeyword.inplay:
					return Data.SystemText.Get(!isSelf ? "BattleLog_0243" : "BattleLog_0240");
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// cost arrives already formatted. The opponent-hand branch dereferences skill and fills an
		/// eight-slot template, with an empty seventh slot where BuildTextCostChange inserts extra
		/// text.
		/// </summary>
		public static string BuildTextCostChangeCalculate(string cost, SkillBase skill = null, bool isTargetInOpponentHand = false)
		{
			if (isTargetInOpponentHand)
			{
				if (skill.GetAttachSkill != null)
				{
					// One specific base card id as the owner of the attached skill short-circuits
					// to a fixed text and skips the target description.
					if (skill.GetAttachSkill.SkillPrm.ownerCard.BaseParameter.BaseCardId == 112032010)
					{
						return Data.SystemText.Get("BattleLog_0262");
					}
				}
				
				// Adds a random-selection word only when the select filter is random; otherwise
				// that slot stays empty.
				string randam = skill.ApplySelectFilter is SkillRandomSelectFilter ? Data.SystemText.Get("BattleLog_0151") : string.Empty;
				string buttleLog_0206 = Data.SystemText.Get("BattleLog_0206");
				string skillTarget = BattleLogTextBuilderAttachSkill._GetSpecificCard(skill, false, true);
                // When the target is the card the skill drew, a fixed text replaces the computed
                // target description.
                if (skill.ApplyingTargetFilter is SkillTargetSkillDrewCardFilter) { skillTarget = Data.SystemText.Get("BattleLog_0251"); }
				string placeText = GetPlayerAndPlace(skill, SkillFilterCreator.ContentKeyword.hand);
				return Data.SystemText.Get("BattleLog_0226",
					new string[]
					{
						GetSkillTargetPlayerText(skill),
						buttleLog_0206,
						randam,
						skillTarget,
						Data.SystemText.Get("BattleLog_0216", new string[] { cost }),
						placeText,
						string.Empty,
						Data.SystemText.Get("BattleLog_0247", new string[] { cost })
					});
			}
			else
			{
				return Data.SystemText.Get("BattleLog_0216", new string[] { cost });
			}			
		}

		public static string BuildTextAllSpellCostChange(string costText)
		{
			return Data.SystemText.Get("BattleLog_0217", new string[] { costText });
		}

		/// <summary>
		/// Same eight-slot layout as BuildTextCostChangeCalculate but with different inner
		/// templates and a filled seventh slot.
		/// </summary>
		public static string BuildTextCostChange(string cost, SkillBase skill = null, bool isTargetInOpponentHand = false)
		{
			if (isTargetInOpponentHand)
			{
				string randam = skill.ApplySelectFilter is SkillRandomSelectFilter ? Data.SystemText.Get("BattleLog_0151") : string.Empty;
				string buttleLog_0206 = Data.SystemText.Get("BattleLog_0206");
				string skillTarget = string.Empty;
				// Both the last-target and the drew-card filters use the fixed target text; any
				// other filter asks the attach-skill builder for it.
				if (skill.ApplyingTargetFilter is SkillTargetLastTargetFilter ||
					skill.ApplyingTargetFilter is SkillTargetSkillDrewCardFilter)
				{
					skillTarget = Data.SystemText.Get("BattleLog_0251");
				}
				else
				{
					skillTarget = BattleLogTextBuilderAttachSkill._GetSpecificCard(skill, false, true);
				}
				string placeText = GetPlayerAndPlace(skill, SkillFilterCreator.ContentKeyword.hand);
				return Data.SystemText.Get("BattleLog_0226",
					new string[]
					{
						GetSkillTargetPlayerText(skill),
						buttleLog_0206,
						randam,
						skillTarget,
						Data.SystemText.Get("BattleLog_0220", new string[] { cost }),
						placeText,
						Data.SystemText.Get("BattleLog_0246"),
						Data.SystemText.Get("BattleLog_0248", new string[] { cost })
					});
			}
			else
			{
				return Data.SystemText.Get("BattleLog_0220", new string[] { cost });
			}			
		}

		/// <summary>
		/// Only lengths 2 and 3 have templates; any other length returns an empty string, and a
		/// null array throws on Length.
		/// </summary>
		public static string BuildTextRandomArray(int[] randomArray)
		{
			int length = randomArray.Length;
			if (length == 2)
			{
				return Data.SystemText.Get("BattleLog_0265", new string[] { randomArray[0].ToString(), randomArray[1].ToString()});
			}
			else if (length == 3)
			{
				return Data.SystemText.Get("BattleLog_0239", new string[] { randomArray[0].ToString(), randomArray[1].ToString(), randomArray[2].ToString() });
			}
			return string.Empty;
		}


        /// <summary>
        /// Both branches wrap BuildAttachSkillText in the same template BuildTextGain uses; the
        /// opponent-hand branch additionally needs a non-null skill to fill the long six-slot
        /// template.
        /// </summary>
        public static string BuildTextAttachSkill(SkillBase attachedSkill, SkillBase skill, bool isBuffText, bool isKeyWordCodeDelete = true, bool isNow = true, bool isTargetInOpponentHand = false)
		{
			if (isTargetInOpponentHand)
			{
				string randam = skill.ApplySelectFilter is SkillRandomSelectFilter ? Data.SystemText.Get("BattleLog_0151") : string.Empty;
				string skillTarget = BattleLogTextBuilderAttachSkill._GetSpecificCard(skill, true, true);
				string placeText = GetPlayerAndPlace(skill, SkillFilterCreator.ContentKeyword.hand);
				string buffText = Data.SystemText.Get("BattleLog_0005", new string[] { BuildAttachSkillText(attachedSkill, isBuffText, isKeyWordCodeDelete, isNow) });
				return Data.SystemText.Get("BattleLog_0229",
					new string[]
					{
						GetSkillTargetPlayerText(skill),
						Data.SystemText.Get("BattleLog_0206"),
						randam,
						skillTarget,
						buffText,
						placeText
					});
			}
			else
			{
				return Data.SystemText.Get("BattleLog_0005", new string[] { BuildAttachSkillText(attachedSkill, isBuffText, isKeyWordCodeDelete, isNow) });
			}
		}

		/// <summary>
		/// Returns an empty string for every input, so BuildTextAttachSkill's wrapper receives
		/// empty inner text.
		/// </summary>
		public static string BuildAttachSkillText(SkillBase attachedSkill, bool isBuffText, bool isKeyWordCodeDelete = true, bool isNow = true)
		{
		    return string.Empty;
		}
    
		/// <summary>
		/// Removes an optional bracket tag whose contents contain no u, b or ], together with an
		/// immediately following [u], [/u], [b] or [/b], or either one alone. For example
		/// [ff0000][b]Ward[/b] becomes Ward, while a tag such as [blue] is kept because it contains
		/// b and u.
		/// </summary>
		private static string DeleteKeywordCode(string battleLogText)
		{
			return Regex.Replace(battleLogText, @"(\[[^ub\]]*\])?(\[/?[ub]\])?", string.Empty);
		}
	}
}
