/*
 * Returns a fixed localized battle log text for this attached skill and ignores every argument it
 * receives.
 */
using Wizard;
using Wizard.Battle.UI;
using static Wizard.Data;

public class BattleLogTextBuilderAttachEvolve : BattleLogTextBuilderAttachSkill
{
	public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
	{
		return Data.SystemText.Get("BattleLog_0258");
	}
}
