/*
 * Stops target cards from activating fanfare of the kind named by the type option (default "all"),
 * and undoes this on Stop. Each target gets the restriction, a buff text, and an entry in
 * buffInfoContainer that holds the type string, so Stop and the one-time-skill loss handler can
 * remove exactly that restriction. Class cards refresh their class buff after each change. Both
 * players' hand costs are recomputed after applying and after rolling back.
 */
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// ファンファーレを発動できなくする
/// </summary>
public class Skill_cant_activate_fanfare : SkillBase
{
    public Skill_cant_activate_fanfare(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    /// <summary>
    /// スキル開始
    /// </summary>
    public override VfxWithLoading Start(CallParameter parameter)
    {
        var option_type = OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, "all");

        // With the log off the text is empty, yet AddBuffInfoIfNeeded is still called with it for
        // every target.
        var buffInfoText = IsBattleLog ? BattleLogUtility.BuildTextGain(SkillGainType.CantActivateFanfare, SkillPrm.ownerCard) : string.Empty;

        ParallelVfxPlayer enhanceEffect = ParallelVfxPlayer.Create();// 強化エフェクトをまとめるリスト

        foreach (var targetCard in parameter.targetCards)
        {
            VfxBase applyEffect = targetCard.SkillApplyInformation.GiveCantActivateFanfare(option_type);
            var currentTargetCard = targetCard;
            BuffInfo buffInfo = AddBuffInfoIfNeeded(targetCard, buffInfoText);

            if (targetCard.IsClass)
            {
                UpdateClassBuffIfActive(targetCard);
            }

            // The count slot is unused here (-1); the option type is kept so the rollback deprives
            // the same kind of restriction.
            var buffInfoContainerData = new BuffInfoContainer(targetCard, buffInfo, -1, option_type);
            buffInfoContainer.Add(buffInfoContainerData);

            // 一回限りのスキルがなくなった時
            targetCard.OnLoseSkillOneTime += delegate (SkillBase loseSkill)
            {
                currentTargetCard.RemoveBuffInfo(buffInfo);
                buffInfoContainer.Remove(buffInfoContainerData);

                // The loss handler removes the entry from the container first, so Stop will not
                // deprive it a second time.
                return currentTargetCard.SkillApplyInformation.ForceDepriveCantActivateFanfare(option_type);
            };

            enhanceEffect.Register(applyEffect);
        }
        enhanceEffect.Register(InstantVfx.Create(delegate { }));

        // Nothing is logged when there are no targets.
        if (IsBattleLog && parameter.targetCards.Count() > 0)
        {
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.CantActivateFanfare);
        }

        var sfxVfx = CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards, false);
        // Plays in order: the skill effect, the parallel restrictions, then the self and opponent
        // hand-cost updates.
        var result = VfxWithLoadingSequential.Create(sfxVfx.MainVfx, enhanceEffect, SkillPrm.selfBattlePlayer.UpdateHandCardsCost(), SkillPrm.opponentBattlePlayer.UpdateHandCardsCost());
        result.RegisterToLoadingVfx(sfxVfx.LoadingVfx);

        return result;
    }

    public override VfxWithLoading Stop()
    {
        base.Stop();

        ParallelVfxPlayer result = ParallelVfxPlayer.Create();

        for (int i = 0; i < buffInfoContainer.Count; ++i)
        {
            // 戻す前に実効値を作ってもらわないといけない
            VfxBase rollbackEffect = buffInfoContainer[i]._targetCard.SkillApplyInformation.DepriveCantActivateFanfare(buffInfoContainer[i]._stringValue);
            buffInfoContainer[i]._targetCard.RemoveBuffInfo(buffInfoContainer[i]._buffInfo);

            if (buffInfoContainer[i]._targetCard.IsClass)
            {
                // Refreshed after the buff text is removed, so the class buff reflects the
                // rollback.
                UpdateClassBuffIfActive(buffInfoContainer[i]._targetCard);
            }

            result.Register(rollbackEffect);
        }

        buffInfoContainer.Clear();

        // Hand costs are recomputed once, after every restriction has been rolled back.
        result.Register(SkillPrm.selfBattlePlayer.UpdateHandCardsCost());
        result.Register(SkillPrm.opponentBattlePlayer.UpdateHandCardsCost());

        return VfxWithLoading.Create(result);
    }
}
