/*
 * Logs an attack-count skill by putting the skill's AttackCount into a single template.
 */
using Wizard;

public class BattleLogTextBuilderAttachAttackCount : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachAttackCount()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    // attachedSkill must be a Skill_attack_count, since the as-cast gives null otherwise and
    // reading AttackCount then throws.
    var skill = attachedSkill as Skill_attack_count;
    var count = skill.AttackCount;
    return Data.SystemText.Get("BattleLog_0018", count.ToString());
  }
}
