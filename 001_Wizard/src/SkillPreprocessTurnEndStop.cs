/*
 * Marks a skill to stop at the end of the turn in progress. The check always passes, and Start
 * registers the skill with whichever side's turn it is, then returns an empty effect.
 */
using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The skill's effect lasts until the end of the current turn.
/// </summary>
public class SkillPreprocessTurnEndStop : SkillPreprocessBase
{
    public SkillPreprocessTurnEndStop(string target)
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
        // On the opponent's turn, the opponent takes the registration.
        var turnPlayer = playerPair.Self.IsSelfTurn ? playerPair.Self : playerPair.Opponent;
        turnPlayer.RegisterTurnEndStop(skill);
        return NullVfx.GetInstance();
    }
}
