/*
 * Produces the battle log line for this attached skill by putting its period, fetched with the
 * second argument false, into a localized template.
 */
using Wizard;
using Wizard.Battle.UI;
using static Wizard.Data;

public class BattleLogTextBuilderAttachCantPlay : BattleLogTextBuilderAttachSkill
{
	public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
	{
		string period = BattleLogTextBuilderAttachSkill._GetSkillPeriod(attachedSkill, false);
		return Data.SystemText.Get("BattleLog_0104", new string[]
		{
			period
		});
	}
}
