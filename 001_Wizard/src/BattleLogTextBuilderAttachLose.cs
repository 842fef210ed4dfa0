/*
 * Returns one hard-coded literal string, not a localized text key, whatever arguments are passed.
 */
using Wizard;
using Wizard.Battle.UI;
using static Wizard.Data;

public class BattleLogTextBuilderAttachLose : BattleLogTextBuilderAttachSkill
{
	public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
	{
		return "効果を全て失う";
	}
}
