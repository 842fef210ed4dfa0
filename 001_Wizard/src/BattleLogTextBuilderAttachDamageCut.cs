/*
 * Logs a damage-cut skill in one of three forms, checked in order: a life floor, then a damage
 * cap, then a plain damage reduction.
 */
using Wizard;
using Wizard.Battle.UI;

public class BattleLogTextBuilderAttachDamageCut : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachDamageCut()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    var damageCutSkill = attachedSkill as Skill_damage_cut;
    var lifeLowerLimit = _GetSkillOptionLifeLowerLimit(damageCutSkill);
    var damageClipping = _GetSkillOptionDamageClipping(damageCutSkill);
    // A floor of L fills the template with L-1 and L, so a floor of 1 gives "0" and "1".
    if(lifeLowerLimit > 0)
    {
      string target = _GetSkillTarget(attachedSkill, isBuffText);
      return Data.SystemText.Get("BattleLog_0146", target, (lifeLowerLimit - 1).ToString(), lifeLowerLimit.ToString());
    }
    else if(damageClipping != int.MaxValue)
    {
      var condition = _GetSkillCondition(damageCutSkill, isBuffText);
      return Data.SystemText.Get("BattleLog_0045", (damageClipping + 1).ToString(), damageClipping.ToString(), condition);
    }

    string cut = _GetSkillOptionDamageCut(attachedSkill);
    return Data.SystemText.Get("BattleLog_0109", cut);
  }
}
