/*
 * Each check compares whether it is the owner's turn now against a flag fixed at construction. The
 * pre-play check runs the same test.
 */
using Wizard;
using Wizard.Battle;

/// <summary>
/// Holds on the owner's turn ("true") or on the opponent's ("false").
/// </summary>
public class SkillConditionTurn : ISkillConditionChecker
{
    public SkillConditionTurn(string flg)
    {
        // Only the exact text "true" sets the flag; any other text, null included, means the
        // opponent's turn.
        judgeFlg = flg == "true";
    }

    public bool judgeFlg { get; private set; }

    public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return playerInfoPair.ReadOnlySelf.IsSelfTurn == judgeFlg;
    }

    public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return IsRight(playerInfoPair, option, PreexecutionCheck);
    }
}
