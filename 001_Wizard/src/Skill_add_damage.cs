using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Raises the damage of its owner's damage skills by the "add_damage" option while it lasts.
/// </summary>
public class Skill_add_damage : SkillBase
{
    int _added;

    public Skill_add_damage(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override bool IsTargetIndicate { get { return false; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        _added = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_damage);
        SkillPrm.selfBattlePlayer.AddDamage += _added;
        return NullVfxWithLoading.GetInstance();
    }

    public override VfxWithLoading Stop()
    {
        SkillPrm.selfBattlePlayer.AddDamage -= _added;
        _added = 0;
        return base.Stop();
    }
}
