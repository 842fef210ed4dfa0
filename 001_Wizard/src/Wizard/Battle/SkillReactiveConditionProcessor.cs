/*
 * Detects skills whose conditions switch on or off across a game action and registers their start
 * or stop processing. A subclass chooses which cards to watch and which skills qualify.
 * SaveBeforeSkill must run before the action to snapshot each skill's condition, and Process runs
 * after it: skills that became active start, and non-overlapping skills that went inactive stop.
 * The two wrapper classes below hold one processor per side, save in their constructors, and
 * process in their After methods in a fixed order.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle
{
	public abstract class SkillReactiveConditionProcessor
	{
		protected BattlePlayerPair _playerPair;
		protected BattlePlayerPair _pastPlayerPair;

		/// <summary>
		/// Enumerated both when saving and when processing, so each call sees the cards present at
		/// that moment.
		/// </summary>
		protected abstract IEnumerable<BattleCardBase> TargetCards { get; }

		protected abstract uint GetSkillStartMethod(SkillBase skill);

		protected abstract uint GetStopStartMethod(SkillBase skill);

		/// <summary>
		/// When this returns false for a skill, CheckCondition skips the real check and reports the
		/// opposite of the state it was asked about.
		/// </summary>
		protected abstract bool GetCheckMethod(SkillBase skill);

		/// <summary>
		/// Holds one entry per card and skill from SaveBeforeSkill. Entries are only ever added, so
		/// a second save appends a second set that Process also walks.
		/// </summary>
		protected List<ConditionPair> beforeConditionPair;

		public SkillReactiveConditionProcessor(BattlePlayerPair battlePlayerPair, SkillConditionCheckerOption option)
		{
			this._playerPair = battlePlayerPair;
			// _pastPlayerPair stays null until SaveBeforeSkill runs.
			this._option = option;
			this.beforeConditionPair = new List<ConditionPair>();
		}

		/// <summary>
		/// Used for the after-action checks in Process; SaveBeforeSkill uses a fresh default option
		/// instead.
		/// </summary>
		protected SkillConditionCheckerOption _option { get; set; }

		/// <summary>
		/// When true, newly active skills run at once on a separate SkillProcessor and their vfx is
		/// collected. Otherwise they are only registered on the shared processor.
		/// </summary>
		protected virtual bool IsImmediate { get { return false; } }

		public void SaveBeforeSkill(BattlePlayerPair past = null)
		{
			if (past == null)
			{
				// The snapshot is taken at call time, so it must happen before the action changes
				// the board.
				_pastPlayerPair = this._playerPair.VirtualClone(CloneActualFlags.InPlayCards);
			}
			else
			{
				_pastPlayerPair = past;
			}

			foreach (var item in this.TargetCards)
			{
				foreach (var skill in item.Skills)
				{
					// Asked with true, the stored flag equals the condition's result before the
					// action for qualifying skills, and false for others.
					var conditionPair = this.CheckCondition(item, skill, new SkillConditionCheckerOption(), true);
					this.beforeConditionPair.Add(conditionPair);
				}
			}
		}

		/// <summary>
		/// The flag equals isCondition only when the skill qualifies and its result matches;
		/// otherwise it is flipped. For a qualifying skill, the flag therefore always equals the
		/// real result: asked with true, a false result gives false, and asked with false, a true
		/// result gives true. For a non-qualifying skill the flag is just !isCondition, so it reads
		/// inactive when asked with true and active when asked with false.
		/// </summary>
		protected ConditionPair CheckCondition(BattleCardBase card, SkillBase skill, SkillConditionCheckerOption option, bool isCondition)
		{
			if (this.GetCheckMethod(skill) && skill.CheckCondition(this._playerPair, this._pastPlayerPair, option, false) == isCondition)
			{
				return new ConditionPair(card, skill, _pastPlayerPair, isCondition);
			}

			return new ConditionPair(card, skill, _pastPlayerPair, !isCondition);
		}

		public View.Vfx.VfxBase Process(SkillProcessor skillProcessor, BattlePlayerPair pairClone, BattleCardBase target = null)
		{
			var resultPlayer = View.Vfx.SequentialVfxPlayer.Create();

			// With no processor there is nothing to register, so no conditions are checked at all.
			if (skillProcessor == null)
			{
				return View.Vfx.NullVfx.GetInstance();
			}

			foreach (var card in this.TargetCards)
			{
				// The Where is lazy and is re-evaluated by both Count and the loop below.
				var beforeConditionPair = this.beforeConditionPair.Where(s => s.card.EquelsID(card));

				// A card absent from the snapshot, for example one that arrived during the action,
				// has every skill treated as previously inactive with pairClone as its past. Any
				// skill now active therefore starts.
				if (beforeConditionPair.Count() == 0)
				{
					var beforeConditionPairNew = new List<ConditionPair>();
					foreach (var skill in card.Skills)
					{
						beforeConditionPairNew.Add(new ConditionPair(card, skill, pairClone, false));
					}
					beforeConditionPair = beforeConditionPairNew;
				}

				foreach (var pair in beforeConditionPair)
				{
					// Start case: inactive before and active now. Non-qualifying skills always
					// read inactive here, so they never start.
					if (!pair.IsActiveCondition && this.CheckCondition(pair.card, pair.skill, _option, true).IsActiveCondition)
					{
						var option = _option;
						// The process info takes the pair's stored past and the card's own players
						// from that card's side.
						var processInfo = pair.skill.CreateProcessInfo(target, card.IsPlayer, skillProcessor, new BattlePlayerReadOnlyInfoPair(card.SelfBattlePlayer, card.OpponentBattlePlayer), pair.past, option);
						if (IsImmediate)
						{
							// The skill runs now on its own processor against pairClone, and its
							// vfx is appended in order.
							var processor = new SkillProcessor();
							processor.Register(processInfo);
							resultPlayer.Register(processor.Process(pairClone));
						}
						else
						{
							skillProcessor.Register(processInfo);
						}

					}
					else if (pair.IsActiveCondition && !this.CheckCondition(pair.card, pair.skill, _option, false).IsActiveCondition && !pair.skill.ResidentOverlap)
					{
						// Stop case: active before, inactive now, and not ResidentOverlap.
						// Non-qualifying skills read active when asked with false, so they are
						// never stopped. A stop is always registered on the shared processor, even
						// when IsImmediate is true.
						var option = _option;
						var processInfo = pair.skill.CreateStopProcessInfoResidentSkill(target, card.IsPlayer, skillProcessor, pairClone, pair.past, option);
						skillProcessor.Register(processInfo);
					}
				}
			}

			return resultPlayer;
		}

		/// <summary>
		/// One card and skill with its condition state and the past pair to pass when building
		/// process info.
		/// </summary>
		protected class ConditionPair
		{
			public BattleCardBase card;
			public SkillBase skill;
			public BattlePlayerPair past;
			public bool IsActiveCondition;

			public ConditionPair(BattleCardBase card, SkillBase skill, BattlePlayerPair past, bool isActiveCondition)
			{
				this.card = card;
				this.skill = skill;
				this.past = past;
				this.IsActiveCondition = isActiveCondition;
			}
		}
	}

	/// <summary>
	/// Wraps two immediate processors, one for each side, either of which can be switched off. A
	/// null processor is skipped on save and yields NullVfx on process.
	/// </summary>
	public class ImmediateReactiveSkillCheckeTheProcess
	{
		SkillImmediateReactiveConditionProcessor _onTurnImmediateReactiveProcessor, _notTurnImmediateReactiveProcessor;
		SkillProcessor _skillProcessor;

		public ImmediateReactiveSkillCheckeTheProcess(SkillProcessor skillProcessor,
			BattlePlayerPair OnTurnPlayerPair, BattlePlayerPair notTurnPlayerPair,
			BattlePlayerPair pastOnTurnPlayerPair, BattlePlayerPair pastNotTurnPlayerPair,
			SkillConditionCheckerOption option, bool isCheckOnTurn = true, bool isCheckNotTurn = true)
		{

			this._skillProcessor = skillProcessor;

			if (isCheckOnTurn == true)
				this._onTurnImmediateReactiveProcessor = new SkillImmediateReactiveConditionProcessor(OnTurnPlayerPair, option);
			else
			{
				this._onTurnImmediateReactiveProcessor = null;
			}

			if (isCheckNotTurn == true)
				this._notTurnImmediateReactiveProcessor = new SkillImmediateReactiveConditionProcessor(notTurnPlayerPair, option);
			else
				this._notTurnImmediateReactiveProcessor = null;

			// Saving happens here, so construct this before the action and call
			// AfterCheckTheProcess after it.
			this.SaveReactive(_onTurnImmediateReactiveProcessor, pastOnTurnPlayerPair);
			this.SaveReactive(_notTurnImmediateReactiveProcessor, pastNotTurnPlayerPair);
		}

		public View.Vfx.VfxBase AfterCheckTheProcess(BattlePlayerPair onTurnPlayerPairClone, BattlePlayerPair notTurnPlayerPairClone)
		{
			var resultPlayer = View.Vfx.SequentialVfxPlayer.Create();

			// The on-turn side processes first, so its vfx plays before the other side's.
			resultPlayer.Register(this.ProcessReactive(_onTurnImmediateReactiveProcessor, onTurnPlayerPairClone));
			resultPlayer.Register(this.ProcessReactive(_notTurnImmediateReactiveProcessor, notTurnPlayerPairClone));

			return resultPlayer;
		}

		private void SaveReactive(SkillReactiveConditionProcessor reactiveConditionProcessor, BattlePlayerPair pastPair)
		{
			if (reactiveConditionProcessor == null)
				return;

			reactiveConditionProcessor.SaveBeforeSkill(pastPair);
		}

		private View.Vfx.VfxBase ProcessReactive(SkillReactiveConditionProcessor reactiveConditionProcessor, BattlePlayerPair pairClone)
		{
			if (reactiveConditionProcessor == null)
				return View.Vfx.NullVfx.GetInstance();

			return reactiveConditionProcessor.Process(this._skillProcessor ,pairClone);
		}
	}

	/// <summary>
	/// Wraps a hand processor and an in-play processor for each side. All four are always created,
	/// so no null checks are made.
	/// </summary>
	public class ResidentSkillCheckTheRegister
	{
		SkillProcessor _skillProcessor;
		HandResidentReactiveConditionProcessor _onTurnHandResidentProcessor;
		InPlayResidentReactiveConditionProcessor _onTurnInplayResidentProcessor;
		HandResidentReactiveConditionProcessor _notTurnHandResidentProcessor;
		InPlayResidentReactiveConditionProcessor _notTurnInplayResidentProcessor;
		public ResidentSkillCheckTheRegister(SkillProcessor skillProcessor, BattlePlayerPair OnTurnPlayerPair, BattlePlayerPair notTurnPlayerPair, 
			BattlePlayerPair pastOnTurnPlayerPair, BattlePlayerPair pastNotTurnPlayerPair, SkillConditionCheckerOption option)
		{
			this._skillProcessor = skillProcessor;
			this._onTurnHandResidentProcessor = new HandResidentReactiveConditionProcessor(OnTurnPlayerPair, option);
			this._notTurnHandResidentProcessor = new HandResidentReactiveConditionProcessor(notTurnPlayerPair, option);
			this._onTurnInplayResidentProcessor = new InPlayResidentReactiveConditionProcessor(OnTurnPlayerPair, option);
			this._notTurnInplayResidentProcessor = new InPlayResidentReactiveConditionProcessor(notTurnPlayerPair, option);

			// Snapshots are taken here, so construct this before the action and call
			// AfterCheckTheRegister after it.
			this.SaveReactive(_onTurnHandResidentProcessor, pastOnTurnPlayerPair);
			this.SaveReactive(_notTurnHandResidentProcessor, pastNotTurnPlayerPair);
			this.SaveReactive(_onTurnInplayResidentProcessor, pastOnTurnPlayerPair);
			this.SaveReactive(_notTurnInplayResidentProcessor, pastNotTurnPlayerPair);
		}

		public View.Vfx.VfxBase AfterCheckTheRegister(BattlePlayerPair onTurnPlayerPairClone, BattlePlayerPair notTurnPlayerPairClone)
		{
			var resultPlayer = View.Vfx.SequentialVfxPlayer.Create();

			// Order is on-turn hand, not-turn hand, on-turn in-play, then not-turn in-play.
			// Process infos are registered on the shared processor, and vfx is collected, in that
			// order.
			resultPlayer.Register(this.ProcessReactive(_onTurnHandResidentProcessor, onTurnPlayerPairClone));
			resultPlayer.Register(this.ProcessReactive(_notTurnHandResidentProcessor, notTurnPlayerPairClone));
			resultPlayer.Register(this.ProcessReactive(_onTurnInplayResidentProcessor, onTurnPlayerPairClone));
			resultPlayer.Register(this.ProcessReactive(_notTurnInplayResidentProcessor, notTurnPlayerPairClone));

			return resultPlayer;
		}


		private void SaveReactive(SkillReactiveConditionProcessor reactiveConditionProcessor, BattlePlayerPair pastPair)
		{
			reactiveConditionProcessor.SaveBeforeSkill(pastPair);
		}

		private View.Vfx.VfxBase ProcessReactive(SkillReactiveConditionProcessor reactiveConditionProcessor, BattlePlayerPair playerPairClone)
		{
			return reactiveConditionProcessor.Process(this._skillProcessor, playerPairClone);
		}
	}
}
