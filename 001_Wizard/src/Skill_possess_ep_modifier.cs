/*
 * Adjusts the owner side's evolve point count by the add_ep option, never letting it fall below
 * zero, and plays no visual effect.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Changes the evolve points of the owner's side by "add_ep".
/// </summary>
public class Skill_possess_ep_modifier : SkillBase
{
    public Skill_possess_ep_modifier(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override bool IsTargetIndicate { get { return false; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var player = SkillPrm.selfBattlePlayer;
        // EvolCount 1 with add_ep -2 gives max(0, -1) = 0.
        player.EvolCount = System.Math.Max(0, player.EvolCount + OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_ep));
        return NullVfxWithLoading.GetInstance();
    }
}
