/*
 * Picks one of two localized log texts by reading the skill's gain type from its option values
 * under the type keyword.
 */
using Wizard;
using Wizard.Battle.UI;
using static Wizard.Data;

public class BattleLogTextBuilderAttachShield : BattleLogTextBuilderAttachSkill
{
	public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
	{
		SkillGainType skillGainType = attachedSkill.OptionValue.GetSkillGainType(SkillFilterCreator.ContentKeyword.type, null);
		switch (skillGainType)
		{
		case SkillGainType.ShieldAll:
			return Data.SystemText.Get("BattleLog_0015");
		case SkillGainType.ShieldSkill:
			return Data.SystemText.Get("BattleLog_0016");
		// Any other gain type yields an empty string, so no log text is produced.
		default:
			return string.Empty;
		}
	}
}
