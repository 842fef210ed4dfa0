using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The skill's effect lasts until the start of the next turn of Target ("me" or "op"); the owner's
/// player stops it then.
/// </summary>
public class SkillPreprocessTurnStartStop : SkillPreprocessBase
{
    public SkillPreprocessTurnStartStop(string target)
    {
        Target = target;
    }

    public string Target { get; private set; }

    public override bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return true;
    }

    public override VfxBase Start(BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor, SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption)
    {
        var stopPlayer = Target == SkillFilterCreator.ContentKeyword.op.ToStringCustom() ? playerPair.Opponent : playerPair.Self;
        stopPlayer.RegisterTurnStartStop(skill);
        return NullVfx.GetInstance();
    }
}
