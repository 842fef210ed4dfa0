using System.Collections.Generic;

namespace Wizard.Battle
{
	/// <summary>
	/// Reads one number from each card, for the variables of a skill's option text.
	/// </summary>
	public interface ISkillParameterSelectFilter
	{
		IEnumerable<int> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cardInfos);
	}
}
