using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The skill may start only while its card has been in play for fewer than the given number of its
/// owner's turns.
/// </summary>
public class SkillPreprocessInPlayPeriodOfTime : SkillPreprocessBase
{
    readonly SkillBase _skill;

    public SkillPreprocessInPlayPeriodOfTime(SkillBase skill, int period)
    {
        _skill = skill;
        Period = period;
    }

    public int Period { get; private set; }

    public override bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        var card = _skill.SkillPrm.ownerCard;
        int turns = (card.SelfBattlePlayer.BattleMgr.CurrentTurn - card.SummonedTurn) / 2;
        return card.IsInplay && turns < Period;
    }

    public override VfxBase Start(BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor, SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption)
    {
        return NullVfx.GetInstance();
    }
}
