/*
 * Builds an attack animation as a sequence of three steps: an instant yellow flash and one-turn
 * spin of the attacking card, a wait for the attack effect to load, and a deferred setup of the
 * effect that travels from attacker to target. The effect, sound, duration, engine and movement
 * style come from the card's own attack effect parameters (evolved or not) when the
 * SHOW_BATTLE_EFFECT preference is false, and from the fixed short defaults otherwise. The loaded
 * effect passes from the load step to the last step through a captured local, so the last step
 * must run after the load step. In recovery nothing is registered.
 */
using Wizard;
using Wizard.Battle.Resource;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using static Wizard.CardParameter;
using UnityEngine;
using Cute;

/// <summary>
/// 攻撃演出
/// </summary>
public class AttackVfx : SequentialVfxPlayer
{
    // 攻撃を即時演出にした場合にスキル側から再生するエフェクトパス
    private const string INSTANT_ATTACK_EFFECT_PATH = "btl_common_attack_1";
    // 攻撃を即時演出にした場合にスキル側から再生するエフェクトSEパス
    private const string INSTANT_ATTACK_EFFECT_SE = "se_btl_common_attack_1";
    // 攻撃を即時演出にした場合のスキルエフェクト再生エンジンタイプ
    private const EffectMgr.EngineType INSTANT_ATTACK_EFFECT_ENGINETYPE = EffectMgr.EngineType.SHURIKEN;
    // 攻撃を即時演出にした場合の攻撃エフェクト移動位置タイプ
    private const EffectMgr.MoveType INSTANT_ATTACK_MOVE_TYPE = EffectMgr.MoveType.DIRECT;
    // 攻撃を即時演出にした場合のエフェクト再生時間
    private const float INSTANT_ATTACK_TIME = 0.1f;

    /// <summary>
    /// Seconds for the one-turn spin started in the first step and the delay before it starts.
    /// </summary>
    private const float ROTATION_TIME = 0.5f;
    private const float ROTATION_DELAY = 0.1f;

    /// <summary>
    /// AttackVfxクラスのコンストラクタ
    /// </summary>
    /// <param name="attackCardView">攻撃を行うカードのビュー</param>
    public AttackVfx(BattleCardView attackCardView, BattleCardView attackTargetCardView, bool isPlayer, IBattleResourceMgr resourceMgr)
    {
        // Both are declared before the recovery check and assigned in either branch below, so they
        // are definitely assigned when the last step's lambda captures them.
        EffectMgr.MoveType moveType;
        float attackTime;
        // Returning here leaves the sequence with no steps, so the attack plays no animation
        // during recovery.
        if (BattleMgrBase.GetIns().IsRecovery)
            return;
        // The lambdas capture this variable rather than its current null value, so the final step
        // sees whatever the load callback stored.
        EffectBattle effectBattle = null;
        // 攻撃エフェクトの再生
        Register(InstantVfx.Create(() =>
        {
            // 攻撃側の色を変化させる
            PlayAttackColorFlash(attackCardView);
            // カードを回転させる
            iTween[] iTweens = attackCardView.CardWrapObject.GetComponents<iTween>();
            // Any rotate tween still running from an earlier attack is destroyed and the local y
            // angle reset to 0. The new spin then starts from a flat card instead of adding to a
            // half-finished one.
            foreach (var tween in iTweens)
            {
                if (tween.type == "rotate")
                {
                    Object.DestroyImmediate(tween);
                    Vector3 euler = attackCardView.CardWrapObject.transform.localEulerAngles;
                    euler.y = 0;
                    attackCardView.CardWrapObject.transform.localEulerAngles = euler;
                }
            }
            // RotateBy treats y = 1 as one full turn, here about the local axis, eased out over
            // 0.5 s after a 0.1 s delay.
            iTween.RotateBy(attackCardView.CardWrapObject, iTween.Hash("y", 1f, "time", ROTATION_TIME, "delay", ROTATION_DELAY, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        }));

        // 対象となるエフェクト設定を取得
        string effectPath;
        string se;
        EffectMgr.EngineType engineType;
        AttackEffectParameter effectParam = attackCardView.CardInfo.BaseParameter.AtkEffectParameter;
        // Example: with the preference false and an evolved card, every value below comes from the
        // evolved set of the card's attack effect parameters. With it true, the effect lasts 0.1 s
        // and moves directly.
        if (!PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT))
        {
            bool isEvo = attackCardView.CardInfo.IsEvolution;
            effectPath = effectParam.GetEffectPath(isEvo);
            se = effectParam.GetSe(isEvo);
            attackTime = effectParam.GetTime(isEvo);
            engineType = effectParam.GetEffectEnginType(isEvo);
            moveType = effectParam.GetMoveType(isEvo);
        }
        else
        {
            effectPath = INSTANT_ATTACK_EFFECT_PATH;
            se = INSTANT_ATTACK_EFFECT_SE;
            attackTime = INSTANT_ATTACK_TIME;
            engineType = INSTANT_ATTACK_EFFECT_ENGINETYPE;
            moveType = INSTANT_ATTACK_MOVE_TYPE;
        }

        // スキルエフェクト読み込み待ち
        Register(new SkillBase.WaitEffectLoadVfx(effectPath, engineType, se, resourceMgr, (eb) => {
            // Stores the loaded effect for the deferred setup step that follows.
            effectBattle = eb;
        }));

        // エフェクト再生直後は攻撃側の座標が取得できないので遅延セットアップする
        Register(new DelaySetupVfx(() =>
        {
            // The attacker position is read once, when this setup runs. The target position is
            // passed as a function, so it is read whenever the effect asks for it.
            return new AttackEffectBattleVfx(effectBattle,attackCardView, attackCardView.CardWrapObject.transform.position, resourceMgr, () => attackTargetCardView.CardWrapObject.transform.position, moveType, 0, attackTime, isPlayer);
        }));
    }

    /// <summary>
    /// 攻撃演出
    /// </summary>
    /// <param name="attackCardView">攻撃の発生源</param>
    private void PlayAttackColorFlash(BattleCardView attackCardView)
    {
        // The common attack effect starts at the card. The mesh then turns yellow at once and
        // fades back to white over 0.2 s after a 0.1 s delay (0.2 / 2).
        var meshGameObject = attackCardView.GetCardMeshGameObject();
        // 攻撃演出表示
        GameMgr.GetIns().GetEffectMgr()
            .Start(EffectMgr.EffectType.CMN_CARD_ATTACK_1, attackCardView.CardWrapObject.transform.position, null);
        // 黄色く光らせる
        iTween.ColorTo(meshGameObject,
            iTween.Hash("color", new Color(1.0f, 1.0f, 0.25f, 1), "time", 0f));
        // 元にもどす
        iTween.ColorTo(meshGameObject,
            iTween.Hash("color", Color.white, "time", 0.2f, "delay", (0.2f) / 2f));
    }
}
