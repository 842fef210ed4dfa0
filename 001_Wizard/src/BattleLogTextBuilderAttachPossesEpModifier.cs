/*
 * Builds the log text for this attached skill from four pieces gathered by base-class helpers.
 * Timing, condition and target take isBuffText into account, and the EP amount comes from the
 * skill's option. All four fill one localized template.
 */
using Wizard;
using Wizard.Battle.UI;
using static Wizard.Data;

public class BattleLogTextBuilderAttachPossesEpModifier : BattleLogTextBuilderAttachSkill
{
	public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
	{
		string timing = BattleLogTextBuilderAttachSkill._GetSkillTiming(attachedSkill, isBuffText);
		string condition = BattleLogTextBuilderAttachSkill._GetSkillCondition(attachedSkill, isBuffText);
		string target = BattleLogTextBuilderAttachSkill._GetSkillTarget(attachedSkill, isBuffText);
		string addEp = BattleLogTextBuilderAttachSkill._GetSkillOptionAddEp(attachedSkill);
		return Data.SystemText.Get("BattleLog_0153", new string[]
		{
			timing,
			condition,
			target,
			addEp
		});
	}
}
