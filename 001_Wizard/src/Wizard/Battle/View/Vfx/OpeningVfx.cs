/*
 * Builds the battle-opening presentation as a tree of sequential and parallel VFX players. The
 * base constructor hides both card holders and queues one loading step: a black fade, class and
 * player resource loads, and class life and PP setup. It then calls the abstract
 * RegisterOpeningVfx, so each subclass appends its own opening steps after loading, built from the
 * nested players defined here. These cover the field pan, the versus and rank-reward display,
 * leader appearance, voices, the mulligan phase and several instant-display shortcuts. Most of
 * them check BattleMgrBase.IsRecovery to skip animation. The static OpenningLogStep string is
 * overwritten at each stage as a progress marker.
 */
using Wizard.Battle.Model;
using System;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// バトル開始時の演出を担当するVFX
    /// </summary>
    public abstract class OpeningVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Static, so it is shared by every opening instance and holds only the last stage label
        /// reached. Assignments made directly in constructors happen while the tree is being built.
        /// Assignments inside InstantVfx lambdas happen only when that step is played. So the value
        /// can point at a build step even though playback has not reached it.
        /// </summary>
        public static string OpenningLogStep = string.Empty;

        protected const float VOICE_WAIT_TIME = 4.7f;

        /// <summary>
        /// Assigned before RegisterOpeningVfx is called in the constructor, so subclass overrides
        /// can already read it, for example to pass it to OpeningFieldPanVfx.
        /// </summary>
        protected readonly BackGroundBase _backGround;

        /// <summary>
        /// Called exactly once, from the base constructor, after the loading step has been
        /// registered, so everything it registers comes after loading. By C# rules it runs before
        /// the subclass constructor body, so an override can rely only on field initializers and
        /// base state, not on anything the subclass constructor sets.
        /// </summary>
        public abstract void RegisterOpeningVfx(
            ClassBattleCardBase playerClass,
            ClassBattleCardBase enemyClass);

        /// <summary>
        /// The resource loads and class setup below are evaluated now, while the Create arguments
        /// are built. Only the InstantVfx lambdas are deferred until playback.
        /// </summary>
        protected OpeningVfx(BackGroundBase backGround)
        {
            _backGround = backGround;

            // BattleMgrBase is used as a singleton, so player, enemy and the card holders must
            // already exist when an opening is constructed.
            BattleMgrBase battleMgr = BattleMgrBase.GetIns();
            BattlePlayer battlePlayer = battleMgr.BattlePlayer;
            BattleEnemy battleEnemy = battleMgr.BattleEnemy;

            // 全体を隠す
            battleMgr.CardHolder.SetActive(false);
            // Both holders stay hidden until the appearance players reactivate them (the recovery
            // paths and the fly-in steps in the Opening*CharacterAppearanceVfx classes), or until
            // a subclass shows them some other way.
            battleMgr.ECardHolder.SetActive(false);

            ClassBattleCardBase playerClass = battlePlayer.Class;
            ClassBattleCardBase enemyClass = battleEnemy.Class;

            // Reset at construction. The InitializeClassVfx calls below overwrite it again before
            // this constructor returns.
            OpenningLogStep = "start";

            // 最初に各キャラクターのリソースをすべてロードしておく
            this.Register<SequentialVfxPlayer>(
                Create(
                    // フェードキャンセル
                    InstantVfx.Create(() =>
                    {
                        // Runs first when the loading sequence plays, covering the screen with a
                        // black fade before any loading or life and PP updates show.
                        OpenningLogStep = "fadeBlack";
                        UIManager.GetInstance().CreatFadeBlack();
                    }),

                    playerClass.LoadResource(),
                    enemyClass.LoadResource(),

                    this.InitializeClassVfx(
                        playerClass,
                        "InitializePlayerClass"),
                    this.InitializeClassVfx(
                        enemyClass,
                        "InitializeEnemyClass"),

                    battlePlayer.LoadResources(battleMgr.BattleResourceMgr),
                    battleEnemy.LoadResources(battleMgr.BattleResourceMgr)));

            this.RegisterOpeningVfx(
                playerClass, enemyClass);
        }

        /// <summary>
        /// Returns a two-step sequence for one class card: refresh its life display, then the PP
        /// total animation. It is called once for the player class and once for the enemy class,
        /// and the label passed in becomes the log marker.
        /// </summary>
        private VfxBase InitializeClassVfx(
            ClassBattleCardBase classBattleCard,
            string logMsg)
        {
            // Set while building, so after the constructor this reads "InitializeEnemyClass" even
            // before anything has played. The "Update" suffix at the end of the lambda marks the
            // moment the step actually runs.
            OpenningLogStep = logMsg;
            // The PP call below goes to the battle player that owns this card, not to the battle
            // manager's player, so the enemy class updates the enemy's PP.
            BattlePlayerBase battlePlayer = classBattleCard.SelfBattlePlayer;

            var updateLifeVfx = InstantVfx.Create(() =>
            {
                // The life value is read when the step plays, not when it is built, so changes
                // made by the earlier loading steps are reflected.
                classBattleCard.BattleCardView.UpdateLife(classBattleCard.Life);
                // Label colors are recomputed only when life is below the current maximum. For
                // example, at Life 18 and MaxLife 20 both the text color and the frame color are
                // set from BaseMaxLife, Life and MaxLife. At full life the colors are left as
                // UpdateLife set them.
                if (classBattleCard.Life < classBattleCard.MaxLife)
                {
                    var lifeLabel = classBattleCard.BattleCardView.CardTemplate.LifeLabelTemp;
                    lifeLabel.color = RefreshAttackVfx.GetParameterTextColor(
                        classBattleCard.BaseMaxLife,
                        classBattleCard.Life,
                        classBattleCard.MaxLife);
                    lifeLabel.effectColor = RefreshHealthVfx.GetParameterHealthFrameColor(
                        classBattleCard.BaseMaxLife,
                        classBattleCard.Life,
                        classBattleCard.MaxLife);
                }
                OpenningLogStep = logMsg + "Update";
            });

            // Passes the player's current PP total back to SetPpTotal with playSe set, so the call
            // itself builds the PP display step for the existing value. It is called now, during
            // construction, not at playback.
            VfxBase setPpTotalVfx = battlePlayer.SetPpTotal(
                battlePlayer.PpTotal,
                playSe: true);

            return Create(
                updateLifeVfx,
                setPpTotalVfx);
        }

        /// <summary>
        /// Static helper for callers that skip the animated opening. The returned InstantVfx does
        /// all of its work when played: it positions the hand, activates the status panel, and
        /// fills in status, PP/EP, evolve, deck and graveyard values.
        /// </summary>
        public static VfxBase ShowBattleUIImmediatelyVfx(
            BattlePlayerBase battlePlayerBase)
        {
            VfxBase vfx = InstantVfx.Create(() =>
            {
                GameObject statusParentPanel = battlePlayerBase.BattleView.StatusParentPanel;
                // The status panel component is looked up on every play, so the panel GameObject
                // must carry an IStatusPanelControl by then.
                IStatusPanelControl statusPanelControl = statusParentPanel.GetComponent<IStatusPanelControl>();

                battlePlayerBase.HandControl.SetHandPosition();

                statusParentPanel.SetActive(true);
                statusPanelControl.ShowStatus();
                // The flag is true when EpTotal is 2 or less. For example, EpTotal 2 passes true
                // and EpTotal 3 passes false. OpeningShowEPPanels uses the same rule.
                statusPanelControl.ShowPpEp(battlePlayerBase.EpTotal <= 2);
                statusPanelControl.SetEp(battlePlayerBase.EvolveWaitTurnCount, battlePlayerBase.EvolCount);
                // Deck and graveyard show the list counts at play time, so cards moved before this
                // step are counted.
                statusPanelControl.SetDeck(battlePlayerBase.DeckCardList.Count);
                statusPanelControl.SetGrave(battlePlayerBase.CemeteryList.Count);
            });

            return vfx;
        }

        /// <summary>
        /// 背景の演出を初期化する
        /// </summary>
        protected class OpeningFieldPanVfx : ParallelVfxPlayer
        {
            /// <summary>
            /// Parallel player. Its fade-open step, the BGM or field opening, and the two class
            /// character asset waits all start together.
            /// </summary>
            public OpeningFieldPanVfx(
                ClassBattleCardBase playerClass,
                ClassBattleCardBase enemyClass,
                BackGroundBase backGround)
            {
                // Set during construction. The "2" marker inside the lambda shows that the
                // fade-open actually ran.
                OpenningLogStep = "OpeningFieldPanVfx1";
                this.Register<InstantVfx>(InstantVfx.Create(() =>
                {
                    OpenningLogStep = "OpeningFieldPanVfx2";
                    LocalLog.AccumulateLastTraceLog(
                        "OpenVfx CreatFadeOpen");
                    UIManager uiMgr = UIManager.GetInstance();
                    uiMgr.CreatFadeOpen(null);
                }));

                // Recovery skips the field opening and its fixed 3-second wait and only starts the
                // BGM.
                if (BattleMgrBase.GetIns().IsRecovery)
                {
                    // リカバリーの場合は演出をスキップ
                    this.Register<InstantVfx>(InstantVfx.Create(
                        backGround.PlayBgm));
                }
                else
                {
                    this.Register<InstantVfx>(InstantVfx.Create(
                        backGround.StartFieldOpening));
                    // Gives StartFieldOpening a fixed 3.0 seconds within this parallel group.
                    this.Register<WaitVfx>(WaitVfx.Create(3.0f));
                }

                // Skin IDs are formatted with two digits to build asset paths. For example, 5
                // becomes "05" and 12 stays "12". Values of 100 or more keep all their digits.
                int PlayerAttackEffectID = GameMgr.GetIns().GetDataMgr().GetPlayerSkinId();
                string ReturnString02 = PlayerAttackEffectID.ToString("00");
                int EnemyAttackEffectID = GameMgr.GetIns().GetDataMgr().GetEnemySkinId();
                string ReturnString03 = EnemyAttackEffectID.ToString("00");
                
                // バトルロードエフェクトを使いまわしている。
                this.Register<WaitLoadResourceVfx>(
                    new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(ReturnString02,Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase,false),null));
                // The enemy's asset wait mirrors the player's, differing only in the skin ID
                // string.
                this.Register<WaitLoadResourceVfx>(
                    new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(ReturnString03, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, false), null));
            }
        }

        /// <summary>
        /// 対戦相手とユーザー情報の画像を表示
        /// </summary>
        protected class OpeningVersusVfx : ParallelVfxPlayer
        {
            /// <summary>
            /// Runs the battle-start display, plus a rank-battle winner-reward sequence in parallel
            /// when a reward object is present.
            /// </summary>
            public OpeningVersusVfx()
            {
                BattleMgrBase battleMgr = BattleMgrBase.GetIns();

                DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

                // "バトル開始"と対戦情報を表示する
                OpenningLogStep = "OpeningVersusVfx1";

                // Short-circuit order matters: the null check on the matching data must come
                // before its fields are read.
                if (Data.DoMatchingDetail.data != null &&
                    dataMgr.m_BattleType == DataMgr.BattleType.RANKBATTLE &&
                    Data.DoMatchingDetail.data.isEnableWinnerReward)
                {
                    // オブジェクト作成が入ってるので、プール後に行う
                    Data.DoMatchingDetail.data.ClearWinnerRewardInfo();

                    GameMgr gameMgr = GameMgr.GetIns();
                    if (gameMgr._rankWinnerReward == null)
                    {
                        gameMgr._rankWinnerReward = UIManager.GetInstance().createRankWinnerReward();
                    }

                    // 情報登録
                    gameMgr._rankWinnerReward.SetInfomation(
                        Data.DoMatchingDetail.data.winnerRewardGrade,
                        Data.DoMatchingDetail.data.winnerRewardMessage);
                    // 外部から表示制御する
                    gameMgr._rankWinnerReward.gameObject.SetActive(false);
                }

                // ランクバトル勝利報酬表示演出情報を取っておく。
                // 現状ゲームマネージャから演出情報をそのまま使っているため、バトルクラスから破棄した時点で情報が破棄されます。
                GameMgr gameStartVfxRankReward = GameMgr.GetIns();
                // Read whether or not the branch above ran, so any non-null reward object on
                // GameMgr triggers both the longer start animation and the reward sequence.
                RankWinnerReward startVfxRankReward = gameStartVfxRankReward._rankWinnerReward;

                // The start animation time passed to CreateStartVfx is 2.0 seconds normally and
                // 3.2 seconds when a reward is shown.
                float versusAnimTime = 2.0f;
                if (startVfxRankReward != null)
                {
                    versusAnimTime = 3.2f;
                }

                // Registered into this parallel player, so the battle-start display and the reward
                // sequence begin together.
                this.Register<VfxBase>(battleMgr.BattleStartControl.CreateStartVfx(versusAnimTime));

                #region ランクバトル報酬情報演出
                if (startVfxRankReward != null)
                {
                    // 勝利報酬情報演出
                    NguiObjs rewardObjs = startVfxRankReward.RewardObjs;
                    // The sprite and label indexes are fixed: the reward object must provide at
                    // least three sprites, in the order background, window, box, and at least one
                    // label.
                    UISprite bg = rewardObjs.sprites[0];
                    UISprite window = rewardObjs.sprites[1];
                    UISprite box = rewardObjs.sprites[2];
                    UILabel label = rewardObjs.labels[0];
                    // Filled by the WaitLoadEffectVfx callback and read later by the PlayEffectVfx
                    // lambda. This only works because the sequential player runs the wait step
                    // before the play step.
                    GameObject effectGameObject = null;
                    // Started empty and filled step by step. The waits in it add up to 1.0 + 0.3 +
                    // 1.8 + 0.2 = 3.3 seconds, plus the time it takes to load the effects.
                    SequentialVfxPlayer rewardPlayer = SequentialVfxPlayer.Create(new VfxBase[] { });

                    // The 1.0-second wait delays the reward fade-in after the start display
                    // begins.
                    rewardPlayer.Register<WaitVfx>(WaitVfx.Create(1.0f));
                    rewardPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
                        {
                            OpenningLogStep = "OpeningVersusVfx2";
                            // 待ち復帰遅いので演出する時に改めて
                            bg.alpha = 0f;
                            box.alpha = 0f;
                            label.alpha = 0f;
                            startVfxRankReward.gameObject.SetActive(true);
                            // フェードイン
                            TweenAlpha.Begin(bg.gameObject, 0.3f, 0.65f);
                            TweenAlpha.Begin(label.gameObject, 0.3f, 1.0f);
                            // The label starts at local x 100 and slides to x 20 in 0.3 seconds.
                            // At the same time the window opens from y scale 0.01 to 1.
                            label.transform.localPosition = new Vector3(100f, 0f, 0f);
                            window.transform.localScale = new Vector3(1.0f, 0.01f, 1.0f);
                            // 動き
                            iTween.MoveTo(label.gameObject,
                                iTween.Hash("x", 20f,
                                    "time", 0.3f,
                                    "islocal", true,
                                    "easetype", iTween.EaseType.easeOutExpo));
                            iTween.ScaleTo(window.gameObject,
                                iTween.Hash("y", 1f,
                                    "time", 0.3f,
                                    "easetype", iTween.EaseType.easeInOutExpo));
                        }));
                    // Waits for the 0.3-second fade-in and slide before the opening sound plays.
                    rewardPlayer.Register<WaitVfx>(WaitVfx.Create(0.3f));
                    rewardPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
                    {
                        OpenningLogStep = "OpeningVersusVfx3";
                        startVfxRankReward.PlayOpeningSE();
                    }));
                    rewardPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
                    {
                        OpenningLogStep = "OpeningVersusVfx4";
                        // 動き
                        TweenAlpha.Begin(box.gameObject, 0.3f, 1f);
                        // The box starts at twice its size and shrinks to 1 over 0.3 seconds while
                        // fading in.
                        box.transform.localScale = Vector3.one * 2f;
                        iTween.ScaleTo(box.gameObject,
                            iTween.Hash("scale", Vector3.one * 1f,
                                "time", 0.3f,
                                "easetype", iTween.EaseType.easeOutExpo));
                    }));
                    // Loads and plays the first treasure effect on the box transform. The next
                    // step waits for the second effect to load and captures its GameObject.
                    rewardPlayer.Register<LoadAndPlayEffectVfx>(
                        new LoadAndPlayEffectVfx("cmn_start_treasure_1", string.Empty, box.transform, 0f));
                    rewardPlayer.Register<WaitLoadEffectVfx>(
                        new WaitLoadEffectVfx("cmn_start_treasure_2", e => { effectGameObject = e; }));
                    // Tints the captured effect with the grade color and scales it by 1 + grade ×
                    // 0.05. For example, grade 4 gives a scale of 1.2. It is placed 5/320
                    // (0.015625) units below the box.
                    rewardPlayer.Register<PlayEffectVfx>(
                        new PlayEffectVfx(() =>
                            {
                                OpenningLogStep = "OpeningVersusVfx5";
                                effectGameObject.GetComponent<Effect>().ChangeParticleColor(startVfxRankReward.GetGradeColor());
                                effectGameObject.transform.localScale = Vector3.one * (1f + startVfxRankReward.RewardGrade * 0.05f);
                                return effectGameObject;
                            },
                            box.transform.position + Vector3.down * 5f / 320f));
                    // Holds the reward on screen for 1.8 seconds before fading it out.
                    rewardPlayer.Register<WaitVfx>(WaitVfx.Create(1.8f));
                    rewardPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
                    {
                        OpenningLogStep = "OpeningVersusVfx6";
                        // Fade-out: the background and label fade over 0.2 seconds and the box
                        // over 0.1. The window collapses back to 0.01 y scale and the label slides
                        // to local x -100.
                        TweenAlpha.Begin(bg.gameObject, 0.2f, 0f);
                        TweenAlpha.Begin(box.gameObject, 0.1f, 0f);
                        TweenAlpha.Begin(label.gameObject, 0.2f, 0f);
                        iTween.ScaleTo(window.gameObject,
                            iTween.Hash("y", 0.01f,
                                "time", 0.2f,
                                "easetype", iTween.EaseType.easeInOutExpo));
                        iTween.MoveTo(label.gameObject,
                            iTween.Hash("x", -100f,
                                "time", 0.2f,
                                "islocal", true,
                                "easetype", iTween.EaseType.easeInExpo));
                    }));
                    // The 0.2-second wait matches the longest fade-out tween, so the object is
                    // deactivated only after the tweens finish.
                    rewardPlayer.Register<WaitVfx>(WaitVfx.Create(0.2f));
                    rewardPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
                    {
                        OpenningLogStep = "OpeningVersusVfx7";
                        // 非表示状態にするのみ
                        startVfxRankReward.gameObject.SetActive(false);
                    }));

                    // The completed reward sequence becomes one parallel child next to the start
                    // display.
                    this.Register<SequentialVfxPlayer>(rewardPlayer);
                }
                #endregion ランクバトル報酬情報演出
            }
        }

        /// <summary>
        /// クラスのステータスパネルを表示する
        /// </summary>
        protected class OpeningShowCharacterPanelVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// Runs both leaders' appearance players in parallel with a sound and camera-shake
            /// track. That whole group runs in parallel with the EP display update.
            /// </summary>
            public OpeningShowCharacterPanelVfx()
            {
                OpenningLogStep = "OpeningShowCharacterPanelVfx";
                BattlePlayer battlePlayer = BattleMgrBase.GetIns().BattlePlayer;

                // Collects the appearance tracks so they can run as one parallel child next to
                // OpeningShowBattleUIVfx.
                ParallelVfxPlayer parallelPlayer = ParallelVfxPlayer.Create();
                parallelPlayer.Register<OpeningPlayerCharacterAppearanceVfx>(
                    new OpeningPlayerCharacterAppearanceVfx());
                parallelPlayer.Register<OpeningEnemyCharacterAppearanceVfx>(
                    new OpeningEnemyCharacterAppearanceVfx());

                // Outside recovery, the leader-appear sound plays, then after 0.5 seconds the
                // camera shakes, and after another 0.4 seconds the shake is completed.
                if (!BattleMgrBase.GetIns().IsRecovery)
                {
                    // リカバリーのときはスキップ
                    parallelPlayer.Register<SequentialVfxPlayer>(
                        Create(
                            InstantVfx.Create(() =>
                            {
                                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_APPEAR_LEADER);
                            }),
                            WaitVfx.Create(0.5f), // クラスキャラクターが来るまで待つ
                            battlePlayer.Class.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * 0.3f, 0.3f, 0), // カメラをシェイク
                            WaitVfx.Create(0.4f), // 揺れ終わりまで待つ
                            battlePlayer.Class.BattleCardView.m_BattleCamera.ShakeComplete())); // カメラリセット
                }

                // パネル表示
                this.Register<ParallelVfxPlayer>(ParallelVfxPlayer.Create(
                    parallelPlayer,
                    new OpeningShowBattleUIVfx()));
            }
        }

        /// <summary>
        /// クラスのステータスパネルを表示する リカバリー時用
        /// </summary>
        protected class RecoveryOpeningShowCharacterPanelVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// Recovery variant: it differs only in dropping the appearance sound. The camera shake
            /// is always registered here, while the appearance players still check IsRecovery
            /// themselves.
            /// </summary>
            public RecoveryOpeningShowCharacterPanelVfx()
            {
                // Only the player's battle camera is shaken. The enemy side is not used here.
                BattlePlayer battlePlayer = BattleMgrBase.GetIns().BattlePlayer;

                ParallelVfxPlayer parallelPlayer = ParallelVfxPlayer.Create();
                parallelPlayer.Register<OpeningPlayerCharacterAppearanceVfx>(
                    new OpeningPlayerCharacterAppearanceVfx());
                parallelPlayer.Register<OpeningEnemyCharacterAppearanceVfx>(
                    new OpeningEnemyCharacterAppearanceVfx());

                // リカバリーのときはSE再生スキップ
                parallelPlayer.Register<SequentialVfxPlayer>(
                    Create(
                        WaitVfx.Create(0.5f), // クラスキャラクターが来るまで待つ
                        battlePlayer.Class.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * 0.3f, 0.3f, 0), // カメラをシェイク
                        WaitVfx.Create(0.4f), // 揺れ終わりまで待つ
                        battlePlayer.Class.BattleCardView.m_BattleCamera.ShakeComplete())); // カメラリセット
                
                // パネル表示
                this.Register<ParallelVfxPlayer>(ParallelVfxPlayer.Create(
                    parallelPlayer,
                    new OpeningShowBattleUIVfx()));
            }
        }

        /// <summary>
        /// クラスのボイスを再生する
        /// </summary>
        protected class OpeningVoiceVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// Plays the player's battle-start voice, waits for it to end, then loads and plays the
            /// enemy's voice.
            /// </summary>
            public OpeningVoiceVfx(
                ClassBattleCardBase player,
                ClassBattleCardBase enemy)
            {
                OpenningLogStep = "OpeningVoiceVfx";
                // In recovery nothing is registered, so this player has no steps at all.
                if (BattleMgrBase.GetIns().IsRecovery)
                {
                    // リカバリーのときはスキップ
                    return;
                }
                // The player always uses BATTLESTART_DIFF. The enemy switches to BATTLESTART_SAME
                // only when both skin IDs are equal.
                ClassCharaPrm.EmotionType playerEmotionId = ClassCharaPrm.EmotionType.BATTLESTART_DIFF;
                ClassCharaPrm.EmotionType enemyEmotionId = ClassCharaPrm.EmotionType.BATTLESTART_DIFF;
                if (GameMgr.GetIns().GetDataMgr().GetEnemySkinId() == GameMgr.GetIns().GetDataMgr().GetPlayerSkinId()) enemyEmotionId = ClassCharaPrm.EmotionType.BATTLESTART_SAME;
                // The voice IDs are looked up in the emotion data by emotion type while building,
                // so that data must already be available when this is constructed.
                string playerVoiceId =
                    GameMgr.GetIns().GetDataMgr().GetPlayerEmotionData()[playerEmotionId].voice_id;
                string enemyVoiceId =
                    GameMgr.GetIns().GetDataMgr().GetEnemyEmotionData()[enemyEmotionId].voice_id;

                // The enemy voice does not start loading until the player's voice ends or the wait
                // times out, because the wait sits between the two pairs in a sequential player.
                this.Register<SequentialVfxPlayer>(Create(
                    player.ClassBattleCardView.ClassCharacter.CreateLoadVoiceResource(playerVoiceId),
                    player.ClassBattleCardView.ClassCharacter.PlayVoice(playerVoiceId,false),

                    new WaitVoiceEndVfx(),

                    enemy.ClassBattleCardView.ClassCharacter.CreateLoadVoiceResource(enemyVoiceId),
                    enemy.ClassBattleCardView.ClassCharacter.PlayVoice(enemyVoiceId,false)));
            }
        }

        /// <summary>
        /// ボイスが再生し終わったことを監視する
        /// </summary>
        public class WaitVoiceEndVfx : VfxBase
        {
            /// <summary>
            /// Upper bound in seconds on how long the wait can last, even if a voice keeps playing.
            /// </summary>
            private const float TIMEOUT = 5.0f;

            /// <summary>
            /// Recorded from Time.time when Play is called. Until then it is zero, so IsEnd is only
            /// meaningful after Play.
            /// </summary>
            private float _startTime;

            public override void Play()
            {
                this._startTime = Time.time;

                base.Play();
            }

            public override bool IsEnd
            {
                get
                {
                    // The timeout check is strict. For example, if Play was at time 10.0, the wait
                    // ends once Time.time passes 15.0 whether or not a voice is still playing.
                    if (this._startTime + TIMEOUT < Time.time) return true;
                    
                    // Before the timeout, this ends as soon as the sound manager reports that no
                    // voice is playing, not only this leader's voice.
                    return !GameMgr.GetIns().GetSoundMgr().IsVoicePlaying();
                }

                // The setter ignores assignments, so IsEnd is always computed from time and voice
                // state.
                protected set { }
            }
        }

        /// <summary>
        /// 両者のEP表示を更新する
        /// </summary>
        private class OpeningShowBattleUIVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// One instant step that refreshes both sides' EP display from their evolve wait turn
            /// count and evolve count at play time.
            /// </summary>
            public OpeningShowBattleUIVfx()
            {
                BattlePlayer battlePlayer = BattleMgrBase.GetIns().BattlePlayer;
                BattleEnemy battleEnemy = BattleMgrBase.GetIns().BattleEnemy;

                this.Register<InstantVfx>(InstantVfx.Create(() =>
                {
                    battlePlayer.StatusPanelControl.SetEp(
                        battlePlayer.EvolveWaitTurnCount,
                        battlePlayer.EvolCount);
                    battleEnemy.StatusPanelControl.SetEp(
                        battleEnemy.EvolveWaitTurnCount,
                        battleEnemy.EvolCount);
                }));
            }
        }

        /// <summary>
        /// キャラクターの姿を出す
        /// </summary>
        private class OpeningPlayerCharacterAppearanceVfx : ParallelVfxPlayer
        {
            /// <summary>
            /// In recovery the player leader is shown at once. Otherwise an appear effect flies to
            /// the leader, the card holder children fly in, and the leader card tilts and bounces
            /// into place.
            /// </summary>
            public OpeningPlayerCharacterAppearanceVfx()
            {
                BattlePlayer battlePlayer = BattleMgrBase.GetIns().BattlePlayer;

                OpenningLogStep = "OpeningPlayerCharacterAppearanceVfx";
                // The recovery path activates the card holder and leader card immediately and
                // applies the leader animation setting from PlayerPrefsWrapper.
                if (BattleMgrBase.GetIns().IsRecovery)
                {
                    // リカバリーのときは演出をスキップ
                    this.Register<InstantVfx>(InstantVfx.Create(() =>
                    {
                        UnityEngine.GameObject classCharacterObj = BattleMgrBase.GetIns().CardHolder;

                        classCharacterObj.SetActive(true);

                        battlePlayer.Class.BattleCardView.GameObject.SetActive(true);

                        PlayerClassBattleCardView playerBattleCardView =
                            battlePlayer.Class.BattleCardView as PlayerClassBattleCardView;
                        // The cast is checked here, so a view that is not a
                        // PlayerClassBattleCardView skips the animation setting.
                        if (playerBattleCardView != null)
                        {
                            playerBattleCardView.ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));
                        }
                    }));
                }
                else {
                    this.Register<SequentialVfxPlayer>(SequentialVfxPlayer.Create(

                        InstantVfx.Create(() =>
                        {
                            OpenningLogStep = "OpeningPlayerCharacterAppearanceVfx2";
                            // The appear effect starts at (-1, -0.5, 0). The enemy version mirrors
                            // this at (1, 0.5, 0).
                            GameObject effectGameObj = GameMgr.GetIns().GetEffectMgr().Start(
                                EffectMgr.EffectType.CMN_CLASS_APPEAR_1, 
                                new Vector3(-1.0f, -0.5f, 0.0f)).GetGameObjIns();

                            // 開始位置からスタート
                            const float randomLength = 1.0f;
                            // A random angle in degrees is converted to radians to pick a control
                            // point 1 unit away from the effect's start. For example, 90 degrees
                            // gives an offset of about (0, 1, 0).
                            float randomDegree = UnityEngine.Random.value * 360;

                            Vector3 randomPosition = effectGameObj.transform.position + new Vector3(
                                randomLength * Mathf.Cos(randomDegree / 180.0f * Mathf.PI),
                                randomLength * Mathf.Sin(randomDegree / 180.0f * Mathf.PI),
                                0.0f);

                            // Builds a quadratic Bezier path from the effect's position through
                            // the random control point to the leader card's position, passing 10
                            // to GetBezierQuad. The effect follows it in 0.4 seconds.
                            Vector3[] movePath = MotionUtils.GetBezierQuad(
                                effectGameObj.transform.position,
                                randomPosition,
                                battlePlayer.Class.BattleCardView.GameObject.transform.position,
                                10);

                            iTween.MoveTo(
                                effectGameObj,
                                iTween.Hash(
                                    "path", movePath,
                                    "time", 0.4f,
                                    "easetype", iTween.EaseType.easeInQuad));
                        }),

                        InstantVfx.Create(() => {
                                OpenningLogStep = "OpeningPlayerCharacterAppearanceVfx3";
                                UnityEngine.GameObject classCharacterObj = BattleMgrBase.GetIns().CardHolder;
                                
                                // The holder is reactivated here, undoing the hiding done in the
                                // OpeningVfx constructor.
                                classCharacterObj.SetActive(true);

                                for (int i = 0; i < classCharacterObj.transform.childCount; i++)
                                {
                                    UnityEngine.Transform trans = classCharacterObj.transform.GetChild(i);
                                    // Each child animates from a random local x and y offset
                                    // between -50 and 50 and a z of -200 back to its own position
                                    // over 0.3 seconds. The delay is (childCount - i) × 0.01, so
                                    // with 5 children child 0 waits 0.05 seconds and child 4 waits
                                    // 0.01, and the last children move first.
                                    iTween.MoveFrom(
                                        trans.gameObject,
                                        iTween.Hash(
                                            "x", UnityEngine.Random.value * 100.0f - 50,
                                            "y", UnityEngine.Random.value * 100.0f - 50,
                                            "z", -200.0f,
                                            "time", 0.3f,
                                            "delay", (classCharacterObj.transform.childCount - i) * 0.01f,
                                            "islocal", true,
                                            "easetype", iTween.EaseType.easeOutExpo));
                                }

                            }),

                        WaitVfx.Create(0.5f), // クラスキャラクターが来るまで待つ

                        InstantVfx.Create(() =>
                        {
                            OpenningLogStep = "OpeningPlayerCharacterAppearanceVfx4";

                            // The leader card becomes visible only after the 0.5-second wait for
                            // the holder fly-in.
                            battlePlayer.Class.BattleCardView.GameObject.SetActive(true);

                            PlayerClassBattleCardView playerBattleCardView =
                                battlePlayer.Class.BattleCardView as PlayerClassBattleCardView;
                            // Unlike the recovery path, this cast is used without a check.
                            playerBattleCardView.ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));

                            // A random tilt of up to ±20 degrees on x and y, applied while the
                            // card moves to z -0.2 over 0.2 seconds.
                            Vector3 randomAngles = new Vector3(
                                UnityEngine.Random.value * 40.0f - 20,
                                UnityEngine.Random.value * 40.0f - 20,
                                0.0f);
                            iTween.MoveTo(
                                battlePlayer.Class.BattleCardView.GameObject,
                                iTween.Hash(
                                    "z", -0.2f,
                                    "time", 0.2f,
                                    "easetype", iTween.EaseType.easeOutQuad));
                            iTween.RotateTo(
                                battlePlayer.Class.BattleCardView.GameObject,
                                iTween.Hash(
                                    "rotation", randomAngles,
                                    "time", 0.2f,
                                    "easetype", iTween.EaseType.easeOutQuad));
                        }),

                        WaitVfx.Create(0.2f), // 乱雑の終わるのを待つ

                        InstantVfx.Create(() =>
                        {
                            OpenningLogStep = "OpeningPlayerCharacterAppearanceVfx5";
                            // A second random tilt, used only for the first 0.2 seconds of the
                            // settle.
                            Vector3 randomAngles = new Vector3(
                                UnityEngine.Random.value * 40.0f - 20,
                                UnityEngine.Random.value * 40.0f - 20,
                                0.0f);

                            // The card returns to local position zero with a 0.5-second bounce
                            // ease.
                            iTween.MoveTo(
                                battlePlayer.Class.BattleCardView.GameObject,
                                iTween.Hash(
                                    "position", UnityEngine.Vector3.zero,
                                    "time", 0.5f,
                                    "islocal", true,
                                    "easetype", iTween.EaseType.easeOutBounce));

                            iTween.RotateTo(
                                battlePlayer.Class.BattleCardView.GameObject,
                                iTween.Hash(
                                    "rotation", randomAngles,
                                    "time", 0.2f,
                                    "easetype", iTween.EaseType.easeInQuad));

                            // The 0.2-second delay makes the elastic return to zero rotation start
                            // when the random tilt ends.
                            iTween.RotateTo(
                                battlePlayer.Class.BattleCardView.GameObject,
                                iTween.Hash(
                                    "rotation", UnityEngine.Vector3.zero,
                                    "time", 0.5f,
                                    "delay", 0.2f,
                                    "easetype", iTween.EaseType.easeOutElastic));
                        })));
                }
            }
        }

        /// <summary>
        /// キャラクターの姿を出す
        /// </summary>
        private class OpeningEnemyCharacterAppearanceVfx : ParallelVfxPlayer
        {
            /// <summary>
            /// Enemy counterpart of the player appearance. It uses ECardHolder and the enemy leader
            /// card, with the effect mirrored to start at (1, 0.5, 0).
            /// </summary>
            public OpeningEnemyCharacterAppearanceVfx()
            {
                BattleEnemy battleEnemy = BattleMgrBase.GetIns().BattleEnemy;

                OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx1";

                // The recovery path shows the enemy holder and leader at once. This cast is not
                // checked.
                if (BattleMgrBase.GetIns().IsRecovery)
                {
                    // リカバリーのときは演出をスキップ
                    this.Register<InstantVfx>(InstantVfx.Create(() => {
                        OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx2";
                        UnityEngine.GameObject classCharacterObj = BattleMgrBase.GetIns().ECardHolder;
                        
                        classCharacterObj.SetActive(true);

                        battleEnemy.Class.BattleCardView.GameObject.SetActive(true);

                        EnemyClassBattleCardView enemyBattleCardView =
                            battleEnemy.Class.BattleCardView as EnemyClassBattleCardView;
                        enemyBattleCardView.ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));
                    }));
                }
                else
                {
                    this.Register<SequentialVfxPlayer>(SequentialVfxPlayer.Create(

                        // 先に出す
                        InstantVfx.Create(() => {
                            OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx3";
                            GameObject effectGameObj = GameMgr.GetIns().GetEffectMgr().Start(
                                EffectMgr.EffectType.CMN_CLASS_APPEAR_1, 
                                new Vector3(1.0f, 0.5f, 0.0f)).GetGameObjIns();

                            // 開始位置からスタート
                            const float randomLength = 1.0f;
                            // The same random control-point construction as the player side: a
                            // random angle, 1 unit from the effect's start.
                            float randomDegree = UnityEngine.Random.value * 360;

                            Vector3 randomPosition = effectGameObj.transform.position + new Vector3(
                                randomLength * Mathf.Cos(randomDegree / 180.0f * Mathf.PI),
                                randomLength * Mathf.Sin(randomDegree / 180.0f * Mathf.PI),
                                0.0f);

                            Vector3[] movePath = MotionUtils.GetBezierQuad(
                                effectGameObj.transform.position,
                                randomPosition,
                                battleEnemy.Class.BattleCardView.GameObject.transform.position,
                                10);

                            iTween.MoveTo(
                                effectGameObj,
                                iTween.Hash(
                                    "path", movePath,
                                    "time", 0.4f,
                                    "easetype", iTween.EaseType.easeInQuad));
                        }),

                        InstantVfx.Create(() => {
                            OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx4";
                            UnityEngine.GameObject classCharacterObj = BattleMgrBase.GetIns().ECardHolder;
                            
                            classCharacterObj.SetActive(true);

                            for (int i = 0; i < classCharacterObj.transform.childCount; i++)
                            {
                                UnityEngine.Transform trans = classCharacterObj.transform.GetChild(i);
                                // Same staggered fly-in as the player holder: later children get
                                // shorter delays.
                                iTween.MoveFrom(
                                    trans.gameObject,
                                    iTween.Hash(
                                        "x", UnityEngine.Random.value * 100.0f - 50,
                                        "y", UnityEngine.Random.value * 100.0f - 50,
                                        "z", -200.0f,
                                        "time", 0.3f,
                                        "delay", (classCharacterObj.transform.childCount - i) * 0.01f,
                                        "islocal", true,
                                        "easetype", iTween.EaseType.easeOutExpo));
                            }
                        }),

                        WaitVfx.Create(0.5f), // クラスキャラクターが来るまで待つ

                        InstantVfx.Create(() =>
                        {
                            OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx5";

                            battleEnemy.Class.BattleCardView.GameObject.SetActive(true);

                            EnemyClassBattleCardView enemyBattleCardView =
                                battleEnemy.Class.BattleCardView as EnemyClassBattleCardView;
                            enemyBattleCardView.ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));

                            // Random tilt of up to ±20 degrees while the card moves to z -0.2,
                            // matching the player side.
                            Vector3 randomAngles = new Vector3(
                                UnityEngine.Random.value * 40.0f - 20,
                                UnityEngine.Random.value * 40.0f - 20,
                                0.0f);
                            iTween.MoveTo(
                                battleEnemy.Class.BattleCardView.GameObject,
                                iTween.Hash(
                                    "z", -0.2f,
                                    "time", 0.2f,
                                    "easetype", iTween.EaseType.easeOutQuad));
                            iTween.RotateTo(
                                battleEnemy.Class.BattleCardView.GameObject,
                                iTween.Hash(
                                    "rotation", randomAngles,
                                    "time", 0.2f,
                                    "easetype", iTween.EaseType.easeOutQuad));
                        }),

                        WaitVfx.Create(0.2f), // 乱雑の終わるのを待つ

                        InstantVfx.Create(() =>
                        {
                            OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx6";
                            // Second random tilt for the 0.2-second ease-in before the elastic
                            // return to zero.
                            Vector3 randomAngles = new Vector3(
                                UnityEngine.Random.value * 40.0f - 20,
                                UnityEngine.Random.value * 40.0f - 20,
                                0.0f);

                            iTween.MoveTo(
                                battleEnemy.Class.BattleCardView.GameObject,
                                iTween.Hash(
                                    "position", UnityEngine.Vector3.zero,
                                    "time", 0.5f,
                                    "islocal", true,
                                    "easetype", iTween.EaseType.easeOutBounce));

                            iTween.RotateTo(
                                battleEnemy.Class.BattleCardView.GameObject,
                                iTween.Hash(
                                    "rotation", randomAngles,
                                    "time", 0.2f,
                                    "easetype", iTween.EaseType.easeInQuad));

                            // Delayed by 0.2 seconds so the elastic return to zero rotation
                            // follows the random tilt.
                            iTween.RotateTo(
                                battleEnemy.Class.BattleCardView.GameObject,
                                iTween.Hash(
                                    "rotation", UnityEngine.Vector3.zero,
                                    "time", 0.5f,
                                    "delay", 0.2f,
                                    "easetype", iTween.EaseType.easeOutElastic));
                        })));
                }
            }
        }

        /// <summary>
        /// マリガン演出
        /// </summary>
        protected class OpeningMulliganVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// ChangePhase runs in the constructor, so creating this object already requests the
            /// mulligan phase change. Only the VFX that ChangePhase returns is played later.
            /// </summary>
            public OpeningMulliganVfx()
            {
                BattleMgrBase battleMgr = BattleMgrBase.GetIns();

                VfxBase mulliganVfx = 
                    battleMgr.ChangePhase(battleMgr.PhaseCreator.CreateMulliganPhase());

                this.Register<VfxBase>(mulliganVfx);
            }
        }

        /// <summary>
        /// 開始演出を飛ばして、すぐにバトルを開始する
        /// </summary>
        protected class OpeningStartBattleImmediatelyVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// StartBattle is called only when this step plays. Its VFX is queued on the manager's
            /// VfxMgr instead of in this player, so this player ends at once and the battle start
            /// runs from the manager's queue.
            /// </summary>
            public OpeningStartBattleImmediatelyVfx()
            {
                this.Register<InstantVfx>(InstantVfx.Create(() =>
                {
                    BattleMgrBase battleMgr = BattleMgrBase.GetIns();

                    VfxBase startVfx = battleMgr.StartBattle();

                    battleMgr.VfxMgr.RegisterSequentialVfx<VfxBase>(startVfx);
                }));
            }
        }

        /// <summary>
        /// PP/EP表示パネルをすぐに表示する
        /// </summary>
        protected class OpeningShowEPPanels : SequentialVfxPlayer
        {
            /// <summary>
            /// Shows both sides' PP/EP panels at play time, using the same EpTotal-of-2-or-less
            /// rule as ShowBattleUIImmediatelyVfx.
            /// </summary>
            public OpeningShowEPPanels()
            {
                this.Register<InstantVfx>(InstantVfx.Create(() =>
                {
                    BattleMgrBase battleMgr = BattleMgrBase.GetIns();
                    BattlePlayer battlePlayer = battleMgr.BattlePlayer;
                    BattleEnemy battleEnemy = battleMgr.BattleEnemy;

                    battlePlayer.StatusPanelControl.ShowPpEp(battlePlayer.EpTotal <= 2);
                    battleEnemy.StatusPanelControl.ShowPpEp(battleEnemy.EpTotal <= 2);
                }));
            }
        }

        /// <summary>
        /// クラスカードセット演出をすぐに表示する
        /// </summary>
        protected class OpeningShowClassPanelsImmediately : SequentialVfxPlayer
        {
            /// <summary>
            /// Activates both leader card views with no animation. It does not touch the card
            /// holders hidden in the OpeningVfx constructor.
            /// </summary>
            public OpeningShowClassPanelsImmediately()
            {
                this.Register<InstantVfx>(InstantVfx.Create(() =>
                {
                    BattleMgrBase battleMgr = BattleMgrBase.GetIns();
                    BattlePlayer battlePlayer = battleMgr.BattlePlayer;
                    BattleEnemy battleEnemy = battleMgr.BattleEnemy;

                    battlePlayer.Class.BattleCardView.GameObject.SetActive(true);
                    battleEnemy.Class.BattleCardView.GameObject.SetActive(true);
                }));
            }
        }
    }
}
