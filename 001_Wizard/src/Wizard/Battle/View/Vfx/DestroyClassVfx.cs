/*
 * Builds the sequence for a class (leader) being destroyed. First, the turn-end and menu buttons
 * are hidden through the VfxMgr's immediate queue. The main Vfx then runs three branches in
 * parallel: an emotion (or a plain 2 s wait), the destruction timeline and disabling the card
 * collider. The timeline waits 1 s, then plays the class-break effect, unfocuses the hand, plays
 * the break sound and stops the BGM. It shakes the class ten times, waits 1 s, hides the class,
 * shakes the camera and field for 2 s and then completes the camera shake.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// クラス破壊用破壊Vfx
    /// </summary>
    public class DestroyClassVfx : DestroyVfx
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetToDestroyView">破壊されるカードのView</param>
        /// <param name="battlePlayerBase">プレイヤーの基底クラス</param>
        /// <param name="resourceMgr">バトル用リソースマネージャ</param>
        public DestroyClassVfx(
            BattleCardView targetToDestroyView,
            BattlePlayerBase battlePlayerBase,
            IBattleResourceMgr resourceMgr,
            bool isRetire) : base(targetToDestroyView, resourceMgr)
        {
            // アクセサ作成
            var soundMgr = GameMgr.GetIns().GetSoundMgr();

            var destroyClassOfLife1Effect = new FileNamePair("cmn_class_destroy_1");        // ライフ1以下のクラス破壊エフェクト
            // isRetire picks BATTLE_TIMEOVER; otherwise BATTLE_LOSE is used.
            var emotionType = isRetire ? ClassCharaPrm.EmotionType.BATTLE_TIMEOVER : ClassCharaPrm.EmotionType.BATTLE_LOSE;

            // ストーリーの場合は敗北時のみ感情を変更
            if (!battlePlayerBase.IsPlayer && GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.STORY)
            {
                // For the non-player side in a story battle this replaces either choice, whatever
                // isRetire is.
                emotionType = ClassCharaPrm.EmotionType.STORY_LOSE;
            }

            // Vfx作成
            var emoConsequencialBranchVfx = ParallelVfxPlayer.Create();                              // 感情演出とそれに付く待機時間用並列再生Vfx
            // Both sides come from BattleMgr, so they are the player and the enemy whichever side
            // battlePlayerBase is.
            var battlePlayer = battlePlayerBase.BattleMgr.BattlePlayer;
            var battleEnemy = battlePlayerBase.BattleMgr.BattleEnemy;

            // ターン終了ボタンとメニューボタンを隠す
            battlePlayerBase.BattleMgr.VfxMgr.RegisterImmediateVfx(InstantVfx.Create(() =>
            {
                // The buttons are hidden on the player's view even when it is the enemy's class
                // that is destroyed.
                battlePlayer.PlayerBattleView.HideTurnEndButton();
                battlePlayer.BattleMgr.MenuButtonObject.gameObject.SetActive(false);
            }));

            // 両者破壊時、自分のターンでない側は感情演出の代わりに待機
            if (battlePlayer.Class.IsDead && battleEnemy.Class.IsDead && !battlePlayerBase.IsSelfTurn)
            {
                // When both classes are dead, the side whose turn it is not waits the same 2 s
                // that is passed to PlayEmotion below, instead of emoting.
                emoConsequencialBranchVfx.Register(WaitVfx.Create(2f));
            }
            else
            {
                emoConsequencialBranchVfx.Register(battlePlayerBase.Emotion.PlayEmotion(emotionType, 2f));  // 感情演出用Vfx
            }

            var destroyConsequencialVfx = SequentialVfxPlayer.Create();                              // 破壊演出用再生Vfxをまとめて再生

            // 破壊演出Vfx
            if (targetToDestroyView.Transform != null)
            {
                // The effect is built only when the Transform exists; otherwise
                // destroyConsequencialVfx stays empty and nothing is loaded.
                var classBreakConsequencialVfx = new LoadAndPlayEffectVfx(destroyClassOfLife1Effect.ObjectFileName, destroyClassOfLife1Effect.SeFileName, targetToDestroyView.Transform);
                RegisterToLoadingVfx(classBreakConsequencialVfx.LoadingVfx);
                destroyConsequencialVfx.Register(classBreakConsequencialVfx.MainVfx);
            }

            // クラス破壊の全体演出
            var destroyClassClassVfx = SequentialVfxPlayer.Create();

            // マスターリードに行くまでのウェイト
            destroyClassClassVfx.Register(WaitVfx.Create(1f));

            // クラスを破壊する演出
            destroyClassClassVfx.Register(ParallelVfxPlayer.Create(
                destroyConsequencialVfx,
                battlePlayerBase.BattleView.HandView.HandUnfocus(),              // 手札を未フォーカスに
                InstantVfx.Create(() =>
                {
                    soundMgr.PlaySe(Se.TYPE.SYS_BREAK_LEADER);                                  // 破壊音

                    // 音楽止める
                    soundMgr.StopBGM();
                })));

            // 破壊の演出開始
            destroyClassClassVfx.Register(InstantVfx.Create(() =>
            {
                // With i from 0 to 9 the amount grows from 0 to 0.045 per axis, each shake lasts
                // 0.1 s and the delays run from 0 to 0.9 s. The shakes therefore run back to back
                // for about 1 s, the length of the wait registered next.
                for (int i = 0; i < 10; i++)
                {
                    // クラスが震える演出
                    iTween.ShakePosition(targetToDestroyView.GameObject, iTween.Hash("amount", Vector3.one * (i * (0.005f)), "time", 0.1f, "delay", i * 0.1f));
                }
            }));
            destroyClassClassVfx.Register(WaitVfx.Create(1f));

            // クラスを消し去る演出
            destroyClassClassVfx.Register(InstantVfx.Create(() => targetToDestroyView.GameObject.SetActive(false)));
            // The camera shake comes after the class is hidden; ShakeComplete is called only after
            // the following 2 s wait.
            destroyClassClassVfx.Register(targetToDestroyView.m_BattleCamera.ShakeCamera((Vector3.one * 0.2f), 2f));
            destroyClassClassVfx.Register(InstantVfx.Create(() => targetToDestroyView.m_BackGround.StartFieldShake()));
            destroyClassClassVfx.Register(WaitVfx.Create(2f));
            destroyClassClassVfx.Register(targetToDestroyView.m_BattleCamera.ShakeComplete());

            // クラス破壊した時にCardTemplateのCollider無効
            var noCardVfx = InstantVfx.Create(() =>
            {
                var cardTemplate = targetToDestroyView.GameObject.GetComponent<CardTemplate>();
                // This is the third parallel branch, so the collider is switched off when main
                // playback begins, not after the class disappears.
                cardTemplate.Collider.enabled = false;
            });

            // 最終
            RegisterToMainVfx(ParallelVfxPlayer.Create(            // エモーション演出完了後、クラスを消して終了
                emoConsequencialBranchVfx,
                destroyClassClassVfx,
                noCardVfx));

        }
    }
}
