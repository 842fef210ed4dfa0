/*
 * Decides whether a skill's conditions hold. Filtering passes only when every variable comparison
 * is true on values set up from the battle state, and every existence filter yields at least one
 * card. Both lists start empty, and empty lists pass.
 */
namespace Wizard
{
	using System.Collections.Generic;
	using System.Linq;
	using Wizard.Battle;

	/// <summary>
	/// The conditions of a skill: variable comparisons ("{me.inplay.unit.count}>=2") and card
	/// existence tests; all of them must hold.
	/// </summary>
	public class ConditionSkillFilterCollection
	{
		public ConditionSkillFilterCollection()
		{
			VariableCompareFilter = new List<SkillVariableComareFilter>();
			ExistFilter = new List<VariableSkillFilterCollection>();
		}

		public List<SkillVariableComareFilter> VariableCompareFilter { get; private set; }
		public List<VariableSkillFilterCollection> ExistFilter { get; private set; }

		public bool Filtering(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillProcessor skillProcessor, BattleCardBase ownerCard, SkillConditionCheckerOption checkerOption, SkillOptionValue optionValue)
		{
			if (VariableCompareFilter.Count > 0)
			{
				// The variables are filled in only when a comparison will read them, so a skill
				// with existence filters only skips this setup.
				optionValue.SetupFilterVariable(playerInfoPair, skillProcessor, ownerCard, false, checkerOption);
				if (!VariableCompareFilter.All(f => f.Filtering(optionValue)))
				{
					return false;
				}
			}
			return ExistFilter.All(f => f.Filtering(playerInfoPair, checkerOption, optionValue).Any());
		}
	}
}
