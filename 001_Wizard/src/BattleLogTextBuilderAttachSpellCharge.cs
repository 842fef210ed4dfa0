/*
 * Builds the log text for this attached skill by filling a localized template with its timing and
 * condition. Both come from base-class helpers that take isBuffText into account.
 */
using Wizard;
using Wizard.Battle.UI;
using static Wizard.Data;

public class BattleLogTextBuilderAttachSpellCharge : BattleLogTextBuilderAttachSkill
{
	public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
	{
		string timing = BattleLogTextBuilderAttachSkill._GetSkillTiming(attachedSkill, isBuffText);
		string condition = BattleLogTextBuilderAttachSkill._GetSkillCondition(attachedSkill, isBuffText);
		return Data.SystemText.Get("BattleLog_0186", new string[]
		{
			timing,
			condition
		});
	}
}
