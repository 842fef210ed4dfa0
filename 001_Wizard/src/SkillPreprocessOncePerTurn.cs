/*
 * Lets a skill start at most once per battle turn: IsRight compares the current turn of the
 * owner's battle manager with the turn Start last recorded, so any later check in that turn fails.
 */
using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The skill starts at most once in a turn.
/// </summary>
public class SkillPreprocessOncePerTurn : SkillPreprocessBase
{
    readonly SkillBase _skill;
    /// <summary>
    /// Holds -1 before the first Start, so the first check passes.
    /// </summary>
    int _lastTurn = -1;

    public SkillPreprocessOncePerTurn(SkillBase skill)
    {
        _skill = skill;
    }

    int CurrentTurn { get { return _skill.SkillPrm.selfBattlePlayer.BattleMgr.CurrentTurn; } }

    public override bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return _lastTurn != CurrentTurn;
    }

    public override VfxBase Start(BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor, SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption)
    {
        _lastTurn = CurrentTurn;
        return NullVfx.GetInstance();
    }
}
