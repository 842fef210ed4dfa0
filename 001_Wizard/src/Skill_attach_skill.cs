/*
 * Grants each target a new skill described by the skill option. CreateAttachSkillBuildInfo splits
 * the pipe-separated text into six fields for SkillCreator.BuildInfo. Start then builds one skill
 * per target with that target's own creator, links it back to this skill and adds it to the
 * target's skills.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Gives the targets a skill written in the "skill" option, which starts at its own timing.
/// The option holds name|timing|condition|target|option|preprocess.
/// </summary>
public class Skill_attach_skill : SkillBase
{
    public const char SEPARATOR = '|';

    public Skill_attach_skill(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public static SkillCreator.BuildInfo CreateAttachSkillBuildInfo(string skillText, SkillParameter skillPrm)
    {
        // Null text becomes a single empty field, and positions past the end read as empty, so
        // "a|b" gives a, b and four empty fields.
        var parts = (skillText ?? string.Empty).Split(SEPARATOR);
        System.Func<int, string> at = i => i < parts.Length ? parts[i] : string.Empty;
        return new SkillCreator.BuildInfo(at(0), at(1), at(2), at(3), at(4), at(5));
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var buildInfo = CreateAttachSkillBuildInfo(OptionValue.GetOption(SkillFilterCreator.ContentKeyword.skill, null), SkillPrm);
        foreach (var target in parameter.targetCards.ToList())
        {
            var creator = target.CreateSkillCreator(target.SelfBattlePlayer, target.OpponentBattlePlayer, target.ResourceMgr);
            var skill = creator.Create(buildInfo, target, true);
            // The back-link records which skill granted the new one.
            skill.GetAttachSkill = this;
            target.Skills.Add(skill);
        }
        return NullVfxWithLoading.GetInstance();
    }
}
