/*
 * Guards one branch of a random skill. IsRight passes only when the card's skill random array
 * exists, the stored index lies within it, and the value at that index is positive. Start plays no
 * effect.
 */
using Wizard;
using Wizard.Battle;
using Wizard.Battle.View.Vfx;

/// <summary>ランダム分岐のランダム管理Preprocess</summary>
public class SkillPreprocessRandomArrayIndex : SkillPreprocessBase
{
    private readonly int _randomIndex;
    private readonly IReadOnlyBattleCardInfo _card;

    public SkillPreprocessRandomArrayIndex(IReadOnlyBattleCardInfo card, int randomIndex)
    {
        _card = card;
        _randomIndex = randomIndex;
    }

    public override bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option,
        bool PreexecutionCheck = false)
    {
        // ここに到達する前にランダム値が生成されているかどうかのチェック
        var randomArray = _card.SkillApplyInformation.SkillRandomArray;
        // With array {3, 0}, index 0 passes. Index 1 fails because its value is 0. Index 2 fails
        // the bounds check before any read happens.
        return randomArray != null &&
               (_randomIndex >= 0 && _randomIndex < randomArray.Length) && 
               randomArray[_randomIndex] > 0;
    }

    public override VfxBase Start(BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor,
        SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption)
    {
        return NullVfx.GetInstance();
    }
}
