using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Necromancy: the skill uses up the given number of the owner's shadows (cards in the cemetery),
/// and may start only when there are enough, unless the leader's effect keeps them.
/// </summary>
public class SkillPreprocessNecromance : SkillPreprocessBase
{
    public SkillPreprocessNecromance(int count)
    {
        Count = count;
    }

    public int Count { get; private set; }

    public override bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return System.Linq.Enumerable.Count(playerInfoPair.ReadOnlySelf.SkillInfoCemeterys) >= Count;
    }

    public override VfxBase Start(BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor, SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption)
    {
        return playerPair.Self.Necromance(Count, skill.SkillPrm.ownerCard, skillProcessor);
    }
}
