/*
 * While active, multiplies the own side's TokenDrawMultiply by the add option, which defaults to
 * 2. Stop divides the same factor back out, and Skill_token_draw reads that count to decide how
 * many sets of tokens it hands out.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// While it lasts, each token the owner's side puts into its hand comes the "add" option times.
/// </summary>
public class Skill_token_draw_modifier : SkillBase
{
    int _multiply;

    public Skill_token_draw_modifier(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override bool IsTargetIndicate { get { return false; } }

    public TokenDrawModifier CreateTokenDrawModifier()
    {
        return new TokenDrawModifier(SkillPrm.ownerCard.BaseParameter.BaseCardId, OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add, 2));
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        _multiply = CreateTokenDrawModifier().MultiplyCount;
        SkillPrm.selfBattlePlayer.TokenDrawMultiply *= _multiply;
        return NullVfxWithLoading.GetInstance();
    }

    public override VfxWithLoading Stop()
    {
        // Resetting _multiply to 0 makes a second Stop leave the count untouched. Stacked factors
        // 2 and 3 turn 1 into 6, and stopping the 2 brings it back to 3.
        if (_multiply > 0)
        {
            SkillPrm.selfBattlePlayer.TokenDrawMultiply /= _multiply;
            _multiply = 0;
        }
        return base.Stop();
    }
}
