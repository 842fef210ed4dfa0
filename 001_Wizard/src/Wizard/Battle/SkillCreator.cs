/*
 * Turns a card's comma-joined skill texts into skill objects. CreateBuildInfos splits the six
 * texts, pairs their entries by position and keeps those whose timing matches the evolve flag.
 * CreateAll passes each of them to Create, which looks the name up in SKILLS, falls back to
 * Skill_none and calls Setup on the new skill. ParseCondition is a separate static helper that
 * breaks a condition text into its pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Resource;

namespace Wizard.Battle
{
	/// <summary>
	/// Builds the skills of a card from the skill texts of its card data. The texts are lists with
	/// one entry for each skill, joined by ',': the skill names (Skill), their timings
	/// (SkillTiming), conditions, targets, options and preprocesses at the same places.
	/// </summary>
	public class SkillCreator
	{
		/// <summary>
		/// The texts one skill is built from, and how its effect moves.
		/// </summary>
		public class BuildInfo
		{
			/// <summary>
			/// Nulls become empty strings, so later comparisons and lookups never meet null. The
			/// effect starts centred, with no target and a time of 0.5; EffectSe is not set here
			/// and stays null until assigned.
			/// </summary>
			public BuildInfo(string name, string timing, string condition, string target, string option, string preprocess)
			{
				Name = name ?? string.Empty;
				Timing = timing ?? string.Empty;
				Condition = condition ?? string.Empty;
				Target = target ?? string.Empty;
				Option = option ?? string.Empty;
				Preprocess = preprocess ?? string.Empty;
				EffectPath = string.Empty;
				_effectMoveType = EffectMgr.MoveType.CENTER;
				_effectTargetType = EffectMgr.TargetType.NONE;
				_effectTime = 0.5f;
			}

			public string Name { get; private set; }
			public string Timing { get; private set; }
			public string Condition { get; private set; }
			public string Target { get; private set; }
			public string Option { get; private set; }
			public string Preprocess { get; private set; }
			public string EffectPath { get; set; }
			public string EffectSe { get; set; }
			public EffectMgr.MoveType _effectMoveType;
			public EffectMgr.TargetType _effectTargetType;
			public float _effectTime;
		}

		public const char SKILL_SEPARATOR = ',';
		public const string TIMING_WHEN_EVOLVE = "when_evolve";

		/// <summary>
		/// Maps a skill name to the factory that builds it from the parameter and the option text;
		/// Create builds any name missing here as Skill_none.
		/// </summary>
		static readonly Dictionary<string, Func<SkillParameter, string, SkillBase>> SKILLS = new Dictionary<string, Func<SkillParameter, string, SkillBase>>
		{
			{ "none", (p, o) => new Skill_none(p, o) },
			{ "select", (p, o) => new Skill_select(p, o) },
			{ "trigger", (p, o) => new Skill_trigger(p, o) },
			{ "damage", (p, o) => new Skill_damage(p, o) },
			{ "add_damage", (p, o) => new Skill_add_damage(p, o) },
			{ "damage_cut", (p, o) => new Skill_damage_cut(p, o) },
			{ "heal", (p, o) => new Skill_heal(p, o) },
			{ "destroy", (p, o) => new Skill_destroy(p, o) },
			{ "banish", (p, o) => new Skill_banish(p, o) },
			{ "draw", (p, o) => new Skill_draw(p, o) },
			{ "discard", (p, o) => new Skill_discard(p, o) },
			{ "evolve", (p, o) => new Skill_evolve(p, o) },
			{ "powerup", (p, o) => new Skill_powerup(p, o) },
			{ "attack_by_life", (p, o) => new Skill_attack_by_life(p, o) },
			{ "cost_change", (p, o) => new Skill_cost_change(p, o) },
			{ "pp_modifier", (p, o) => new Skill_pp_modifier(p, o) },
			{ "possess_ep_modifier", (p, o) => new Skill_possess_ep_modifier(p, o) },
			{ "pp_fixeduse", (p, o) => new Skill_pp_fixeduse(p, o) },
			{ "rush", (p, o) => new Skill_rush(p, o) },
			{ "quick", (p, o) => new Skill_quick(p, o) },
			{ "guard", (p, o) => new Skill_guard(p, o) },
			{ "killer", (p, o) => new Skill_killer(p, o) },
			{ "drain", (p, o) => new Skill_drain(p, o) },
			{ "sneak", (p, o) => new Skill_sneak(p, o) },
			{ "ignore_guard", (p, o) => new Skill_ignore_guard(p, o) },
			{ "shield", (p, o) => new Skill_shield(p, o) },
			{ "not_be_attacked", (p, o) => new Skill_not_be_attacked(p, o) },
			{ "cant_play", (p, o) => new Skill_cant_play(p, o) },
			{ "lose", (p, o) => new Skill_lose(p, o) },
			{ "untouchable", (p, o) => new Skill_untouchable(p, o) },
			{ "reflection", (p, o) => new Skill_reflection(p, o) },
			{ "cant_activate_fanfare", (p, o) => new Skill_cant_activate_fanfare(p, o) },
			{ "remove_by_banish", (p, o) => new Skill_remove_by_banish(p, o) },
			{ "remove_by_destroy", (p, o) => new Skill_remove_by_destroy(p, o) },
			{ "rob_skill", (p, o) => new Skill_rob_skill(p, o) },
			{ "return_card", (p, o) => new Skill_return_card(p, o) },
			{ "attack_count", (p, o) => new Skill_attack_count(p, o) },
			{ "random_array", (p, o) => new Skill_random_array(p, o) },
			{ "random_count", (p, o) => new Skill_random_count(p, o) },
			{ "turn_start_fixed_pp", (p, o) => new Skill_turn_start_fixed_pp(p, o) },
			{ "summon_token", (p, o) => new Skill_summon_token(p, o) },
			{ "summon_card", (p, o) => new Skill_summon_card(p, o) },
			{ "token_draw", (p, o) => new Skill_token_draw(p, o) },
			{ "token_draw_modifier", (p, o) => new Skill_token_draw_modifier(p, o) },
			{ "update_deck", (p, o) => new Skill_update_deck(p, o) },
			{ "spell_charge", (p, o) => new Skill_spell_charge(p, o) },
			{ "metamorphose", (p, o) => new Skill_metamorphose(p, o) },
			{ "transform", (p, o) => new Skill_transform(p, o) },
			{ "attach_skill", (p, o) => new Skill_attach_skill(p, o) },
		};

		/// <summary>
		/// Every skill this creator builds gets these through its SkillParameter; only the owner
		/// card can change per call.
		/// </summary>
		protected readonly BattleCardBase _ownerCard;
		protected readonly BattlePlayerBase _selfBattlePlayer;
		protected readonly BattlePlayerBase _opponentBattlePlayer;
		protected readonly IBattleResourceMgr _resourceMgr;

		public SkillCreator(BattleCardBase ownerCard, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer, IBattleResourceMgr resourceMgr)
		{
			_ownerCard = ownerCard;
			_selfBattlePlayer = selfBattlePlayer;
			_opponentBattlePlayer = opponentBattlePlayer;
			_resourceMgr = resourceMgr;
		}

		/// <summary>
		/// The build infos of the card's skills; evolution skills (timing when_evolve) if isEvolve,
		/// the others otherwise.
		/// </summary>
		public IEnumerable<BuildInfo> CreateBuildInfos(bool isEvolve)
		{
			// A card without a base parameter has no skill texts, so it gets no skills.
			var parameter = _ownerCard.BaseParameter;
			if (parameter == null)
			{
				return new List<BuildInfo>();
			}
			var names = Split(parameter.Skill);
			var timings = Split(parameter.SkillTiming);
			var conditions = Split(parameter.SkillCondition);
			var targets = Split(parameter.SkillTarget);
			var options = Split(parameter.SkillOption);
			var preprocesses = Split(parameter.SkillPreprocess);
			var result = new List<BuildInfo>();
			// The names decide how many skills there are; entries of the other texts past the last
			// name are ignored. For example, Skill "damage,,heal" with SkillTiming "when_evolve"
			// gives damage with timing when_evolve and heal with an empty timing.
			for (int i = 0; i < names.Length; i++)
			{
				// Skipping still moves i on, so the skills after an empty name keep taking their
				// texts from the same position.
				if (names[i].Length == 0)
				{
					continue;
				}
				var info = new BuildInfo(names[i], At(timings, i), At(conditions, i), At(targets, i), At(options, i), At(preprocesses, i));
				// Only the exact timing when_evolve counts as evolution; with isEvolve false,
				// every other timing is kept, empty included.
				if ((info.Timing == TIMING_WHEN_EVOLVE) == isEvolve)
				{
					result.Add(info);
				}
			}
			return result;
		}

		public List<SkillBase> CreateAll(bool isEvolve)
		{
			return CreateBuildInfos(isEvolve).Select(info => Create(info)).ToList();
		}

		/// <summary>
		/// Builds one skill; owner is the card it belongs to (the creator's card when null).
		/// </summary>
		public virtual SkillBase Create(BuildInfo buildInfo, BattleCardBase owner = null, bool isAttached = false)
		{
			// The owner only changes the card the skill belongs to; the players and the resource
			// manager stay the creator's.
			var skillPrm = new SkillParameter(owner ?? _ownerCard, _selfBattlePlayer, _opponentBattlePlayer, _resourceMgr, buildInfo);
			Func<SkillParameter, string, SkillBase> create;
			// An unknown or empty name does not throw: the skill is built as Skill_none with the
			// given option.
			if (!SKILLS.TryGetValue(buildInfo.Name, out create))
			{
				create = (p, o) => new Skill_none(p, o);
			}
			var skill = create(skillPrm, buildInfo.Option);
			// Callers receive a skill that is already set up.
			skill.Setup();
			return skill;
		}

		/// <summary>
		/// Splits a condition text into its pieces: each "key=value" piece is added to infoList and
		/// each condition (a variable comparison or card test, joined by "&amp;&amp;") to conditionList.
		/// </summary>
		public static void ParseCondition(string conditionText, ref List<SkillFilterCreator.ContentInfo> infoList, ref List<string> conditionList)
		{
			// Null or empty text leaves both lists as they are; the lists are only added to, never
			// cleared.
			if (string.IsNullOrEmpty(conditionText))
			{
				return;
			}
			// Empty pieces are dropped here, and pieces of only spaces after trimming below; for
			// example "a=1 && && b>2" gives conditionList ["a=1", "b>2"].
			foreach (var condition in conditionText.Split(new[] { "&&" }, StringSplitOptions.RemoveEmptyEntries))
			{
				var text = condition.Trim();
				if (text.Length == 0)
				{
					continue;
				}
				conditionList.Add(text);
				infoList.AddRange(SkillFilterCreator.ParseContents(text));
			}
		}

		static string[] Split(string text)
		{
			// Each entry is trimmed, so "a, b" gives ["a", "b"], while "a,,b" keeps an empty
			// middle entry.
			return string.IsNullOrEmpty(text) ? new string[0] : text.Split(SKILL_SEPARATOR).Select(s => s.Trim()).ToArray();
		}

		static string At(string[] texts, int index)
		{
			// An index past the end gives an empty string, the same as an entry left blank.
			return index < texts.Length ? texts[index] : string.Empty;
		}
	}
}
