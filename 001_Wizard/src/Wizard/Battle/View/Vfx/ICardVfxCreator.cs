/*
 * Factory for card visual effects. Each method builds and returns an effect object for draws,
 * picks, destruction, banishment, parameter and buff changes, attacks, moves, damage, healing, and
 * clan or tribe changes. Many ongoing effects come in Start and Stop pairs, such as guard, killer,
 * protection, not-be-attacked, untouchable, sneak, forced no-attack, drain, reflection and
 * heavenly aegis. Numeric inputs such as damage, heal amount and the three health values are
 * passed as plain ints, so any range checks belong to the implementation.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// Every method returns VfxBase except CreateBanishHand, which returns VfxWithLoading, so only
    /// that call gives the caller the loading-capable type directly. The destroy and banish methods
    /// take the same pair of DeathTypeInformation and BattlePlayerBase, so one death record can
    /// drive either kind of effect.
    /// </summary>
    public interface ICardVfxCreator
    {
        //============================================================
        // ドローで使う演出の作成
        //============================================================
        VfxBase CreateDraw(Vector3 pos, bool isCardRare);

        //============================================================
        // 手札の一覧から選択するときに使用する演出
        //============================================================
        VfxBase CreatePick();

        //============================================================
        // 破壊で使う演出の作成
        //============================================================
        VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase);

        //============================================================
        // 手札破壊で使う演出の作成
        //============================================================
        VfxBase CreateDestroyHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase);

        //============================================================
        // 除外で使う演出の作成
        //============================================================
        VfxBase CreateBanish(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase);

        //============================================================
        // 手札の除外で使う演出の作成
        //============================================================
        VfxWithLoading CreateBanishHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase);

        //============================================================
        // パラメータ変更を行うときの演出の作成
        //============================================================
        VfxBase CreateParameterChange(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool isDead = false, bool isEvolve = false);

        //============================================================
        // バフアイコン演出の作成
        //============================================================
        VfxBase CreateBuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true);
        /// <summary>
        /// The buff and debuff icon methods all take a ParameterChangeInformation and an optional
        /// useWait flag that defaults to true. A caller that omits it gets the waiting behaviour,
        /// and passing false is the only way to opt out.
        /// </summary>
        VfxBase CreateBuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true);

        /// <summary>
        /// Has the same signature as CreateBuffStart, so the same ParameterChangeInformation value
        /// can feed either the buff or the debuff start effect.
        /// </summary>
        VfxBase CreateDebuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true);

        /// <summary>
        /// This is the stop half of the debuff pair and keeps the useWait default of true. For
        /// cards in hand there is no separate debuff method, because CreateBuffStartInHand takes an
        /// isDebuff flag that defaults to false instead.
        /// </summary>
        VfxBase CreateDebuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true);
        //============================================================
        // 手札内演出
        //============================================================
        VfxBase CreateBuffStartInHand(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true, bool isDebuff = false);
        //============================================================
        // 護衛の持続演出開始
        //============================================================
        VfxBase CreateGuardStart();

        //============================================================
        // 護衛の持続演出終了
        //============================================================
        VfxBase CreateGuardStop();

        //============================================================
        // 能力キラーの持続演出開始
        //============================================================
        VfxBase CreateKillerStart();

        //============================================================
        // 能力キラーの持続演出終了
        //============================================================
        VfxBase CreateKillerStop();

        //============================================================
        // 守る持続演出開始
        //============================================================
        VfxBase CreateProtectionStart(ProtectionColorType tyep);

        //============================================================
        // 守る持続演出
        //============================================================
        VfxBase CreateProtectionStop();

        //============================================================
        // 狙われない持続演出開始
        //============================================================
        VfxBase CreateNotBeAttackedStart();

        //============================================================
        // 狙われない持続演出終了
        //============================================================
        VfxBase CreateNotBeAttackedStop();

        //============================================================
        // アンタッチャブル持続演出開始
        //============================================================
        VfxBase CreateUntouchableStart();

        //============================================================
        // アンタッチャブル持続演出終了
        //============================================================
        VfxBase CreateUntouchableStop();

        //============================================================
        // 疾走演出の作成
        //============================================================
		VfxBase CreateQuick(bool hasAttacksRemaining, bool isCardUnableToAttackClass);

        //============================================================
        // 潜伏演出開始
        //============================================================
        VfxBase CreateSneakStart();

        //============================================================
        // 潜伏演出停止
        //============================================================
        VfxBase CreateSneakStop();

        //============================================================
        // 攻撃できない演出開始
        //============================================================
        VfxBase CreateForceCantAttackStart();

        //============================================================
        // 攻撃できない演出停止
        //============================================================
        VfxBase CreateForceCantAttackStop();

        //============================================================
        // ドレイン演出開始
        //============================================================
        VfxBase CreateDrainStart();

        //============================================================
        // ドレイン演出停止
        //============================================================
        VfxBase CreateDrainStop();

        //============================================================
        // 攻撃した時の演出の作成
        //============================================================
        VfxBase CreateAttack(BattleCardView attackCardView, BattleCardView attackTargetCardView);
        /// <summary>
        /// Takes no arguments, unlike CreateAttackFloatDown, which is the only one of the pair that
        /// receives outcome data from the attack.
        /// </summary>
        VfxBase CreateAttackFloatUp();
        /// <summary>
        /// The down effect is told whether this card was the attacker and whether it died, plus
        /// attackableCount as an int. A value of zero is a legal input that the implementation must
        /// handle.
        /// </summary>
        VfxBase CreateAttackFloatDown(bool isAttacker, bool isDead, int attackableCount);

        //============================================================
        // 移動演出の作成
        //============================================================
        VfxBase CreateMoving(Vector3 pos);


        //============================================================
        // ダメージ受けた時の演出の作成
        //============================================================
        VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage, bool IsSkillDamage);

        //============================================================
        // カードプレビュー時のマスク
        //============================================================
        VfxBase CreateMaskCardInPlay();

        //============================================================
        // 回復演出
        //============================================================

        VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth);

        //============================================================
        // 反射の持続演出開始
        //============================================================
        VfxBase CreateReflectionStart();

        //============================================================
        // 反射の持続演出終了
        //============================================================
        VfxBase CreateReflectionStop();

        /// <summary>
        /// Unlike CreateProtectionStart, this start method takes no ProtectionColorType, so callers
        /// cannot choose a colour for it through this interface.
        /// </summary>
        VfxBase CreateHeavenlyAegisStart();

        /// <summary>
        /// Stop counterpart of CreateHeavenlyAegisStart, taking no arguments like the guard, killer
        /// and reflection stop methods.
        /// </summary>
        VfxBase CreateHeavenlyAegisStop();

        //============================================================
        // バトル中クラン・タクテ変更演出
        //============================================================
        VfxBase CreateChangeAffiliation(BattleCardBase card, CardBasePrm.ClanType clan, CardBasePrm.TribeType tribe);
    }
}
