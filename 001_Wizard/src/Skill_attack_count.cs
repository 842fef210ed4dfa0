/*
 * Applies an attack-count limit or an attack recovery to each target card, and keeps enough
 * per-target state to undo the limit later. Start reads the attack_count option once: the text
 * "recovery" selects recovery, and otherwise the option's integer becomes the limit. Every limit
 * granted is recorded in buffInfoContainer and paired with a one-time-skill loss handler on the
 * card. Stop walks that container to remove buff texts and deprive the counts, then clears it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 已攻撃回数限界値
/// </summary>
public class Skill_attack_count : SkillBase
{
    public class CardPair
    {
        public CardPair(BattleCardBase card, int sub, BuffInfo buffInfo)
        {
            this.card = card;
            this.Sub = sub;
            this.buffInfo = buffInfo;
        }

        public BattleCardBase card { get; private set; }
        public int Sub { get; private set; }
        public BuffInfo buffInfo { get; private set; }
    }


    /// <summary>
    /// Marks that no fixed count applies; AttackCount returns it in recovery mode and as the
    /// default when the option is absent.
    /// </summary>
    private const int NULL_COUNT = -1;
    private const string ATTACK_COUNT_RECOVERY = "recovery";

    public Skill_attack_count(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    /// <summary>
    /// 固定値回復の文字列
    /// </summary>
    public bool IsRecovery { get { return OptionValue.GetString(SkillFilterCreator.ContentKeyword.attack_count, string.Empty) == ATTACK_COUNT_RECOVERY; } }
    /// <summary>
    /// 固定値
    /// </summary>
    public int AttackCount { get { return IsRecovery ? NULL_COUNT : OptionValue.GetInt(SkillFilterCreator.ContentKeyword.attack_count, NULL_COUNT); } }


    public override VfxWithLoading Start(CallParameter parameter)
    {
        bool isRecovery = IsRecovery;// 攻撃回数回復
        int attackCount = AttackCount;// 攻撃回数限界値

        VfxWithLoadingSequential result = VfxWithLoadingSequential.Create();

        foreach (BattleCardBase targetCard in parameter.targetCards)
        {
            // Only a real limit is granted here. In recovery mode attackCount is -1, so this block
            // is skipped and only the recovery below runs.
            if (attackCount != NULL_COUNT)
            {
                // Buff text is built only when the battle log is on; otherwise buffInfo stays null
                // but is still stored and later passed to RemoveBuffInfo.
                BuffInfo buffInfo = IsBattleLog ? AddBuffInfoIfNeeded(targetCard, BattleLogUtility.BuildTextGain(SkillGainType.AttackCount, SkillPrm.ownerCard, attackCount)) : null;

                int maxAttackCount = targetCard.MaxAttackableCount;
                long defAttackCount = 0;

                // Difference between the granted limit and the card's current maximum. For
                // example, a limit of 3 on a card that may attack once stores 2, and a limit below
                // the current maximum stores a negative value.
                defAttackCount = attackCount - maxAttackCount;

                result.RegisterToMainVfx(targetCard.SkillApplyInformation.GiveAttackCount(this, attackCount));

                var buffInfoContainerData = new BuffInfoContainer(targetCard, buffInfo, (int)defAttackCount);

                // 一回限りのスキルがなくなった時
                targetCard.OnLoseSkillOneTime += delegate (SkillBase loseSkill)
                {
                    targetCard.RemoveBuffInfo(buffInfo);
                    // Dropping the entry here keeps Stop from removing the buff or depriving the
                    // count a second time for a card whose one-time skill is already gone.
                    buffInfoContainer.Remove(buffInfoContainerData);

                    // スキルの効果が消えても攻撃済みだった場合は回復
                    targetCard.SkillApplyInformation.ForceDepriveAttackCount();

                    return NullVfx.GetInstance();
                };

                // Registered after the loss handler is attached, so the entry can be undone either
                // by that handler or by Stop.
                buffInfoContainer.Add(buffInfoContainerData);
            }

            // 行動済みから解除
            if (isRecovery)
            {
                result.RegisterToMainVfx(targetCard.RecoveryAttackCount());
            }
        }

        result.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards, false));

        if (IsBattleLog)
        {
            if (isRecovery)
            {
                BattleLogManager.GetInstance().AddLogSkillAttackCountRecovery(parameter.targetCards.ToList(), this);
            }
            else
            {
                BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.AttackCount, attackCount);
            }
        }

        return result;
    }

    public override VfxWithLoading Stop()
    {
        ParallelVfxPlayer result = ParallelVfxPlayer.Create();
        result.Register(base.Stop());

        // Undoes every limit still recorded, in insertion order; these effects play in parallel
        // with base.Stop's effect.
        foreach (var pair in buffInfoContainer)
        {
            pair._targetCard.RemoveBuffInfo(pair._buffInfo);

            result.Register(pair._targetCard.SkillApplyInformation.DepriveAttackCount(this));

        }

        buffInfoContainer.Clear();
        return VfxWithLoading.Create(result);
    }
}
