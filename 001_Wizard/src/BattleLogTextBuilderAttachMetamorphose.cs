/*
 * Gives an empty string on every call, so this attached skill adds no battle log text.
 */
using Wizard;
using Wizard.Battle.UI;
using static Wizard.Data;

public class BattleLogTextBuilderAttachMetamorphose : BattleLogTextBuilderAttachSkill
{
	public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
	{
		return string.Empty;
	}
}
