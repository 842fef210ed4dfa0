namespace Wizard
{
	using System.Collections.Generic;
	using System.Linq;
	using Wizard.Battle;

	/// <summary>
	/// The target filters of a skill. A target text may hold several chains joined by "||"; their
	/// cards are put together in order.
	/// </summary>
	public class ApplySkillFilterCollection
	{
		public ApplySkillFilterCollection()
		{
			ApplyAndFilter = new List<SkillFilterCollectionBase>();
		}

		public List<SkillFilterCollectionBase> ApplyAndFilter { get; private set; }

		public IEnumerable<IReadOnlyBattleCardInfo> Filtering(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption checkerOption, SkillOptionValue optionValue)
		{
			return ApplyAndFilter.SelectMany(f => f.Filtering(playerInfoPair, checkerOption, optionValue)).Distinct().ToList();
		}
	}
}
