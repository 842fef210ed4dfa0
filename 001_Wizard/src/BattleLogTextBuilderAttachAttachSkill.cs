/*
 * Logs a skill that grants another skill. It rebuilds the granted skill from the parent's "skill"
 * option and embeds that skill's own log text after the parent's timing text.
 */
using Wizard;
using Wizard.Battle.UI;

public class BattleLogTextBuilderAttachAttachSkill : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachAttachSkill()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    var skill = attachedSkill as Skill_attach_skill;
    var skillPrm = attachedSkill.SkillPrm;
    var skillInfo = Skill_attach_skill.CreateAttachSkillBuildInfo(attachedSkill.OptionValue.GetOption(SkillFilterCreator.ContentKeyword.skill, null), skillPrm);
    // The granted skill is recreated with the owner card's own and opposing players and the
    // parent's resource manager, so its text is built as it would run for that card.
    var skillCreator = skillPrm.ownerCard.CreateSkillCreator(skillPrm.ownerCard.SelfBattlePlayer, skillPrm.ownerCard.OpponentBattlePlayer, skillPrm.resourceMgr);
    var skillBase = skillCreator.Create(skillInfo);

    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    return Data.SystemText.Get("BattleLog_0100", timing, BattleLogUtility.BuildAttachSkillText(skillBase, isBuffText, true, true));
  }
}
