/*
 * Builds the full evolve animation for one battle card as a queue of steps that run one after
 * another, with the constructor registering every step in order. The steps lock input, preload
 * three evolve effects and the card's own evolve effect, and zoom the card toward the camera. They
 * then swap its art, flip it, drop it back onto its slot along a curve, play the evolve voice and
 * restore input. Locals such as the loaded effect objects, the saved local position and the final
 * slot position are shared by the closures. Values set by earlier steps are read by later ones
 * when those run, so the registration order matters.
 */
using Wizard.Battle.Model;
using System;
using UnityEngine;
using Cute;
using Wizard.Battle.UI;

namespace Wizard.Battle.View.Vfx
{
    using static Cute.Toolbox;
    /// <summary>
    /// Evolve animation sequence; the whole sequence is assembled in the constructor, and
    /// ToggleTouchable handles the input lock around it.
    /// </summary>
    public class EvolveVfx : EvolveVfxBase
    {
        /// <summary>エモーション表示時間</summary>
        private readonly float SHOW_EMOTION_TIME = 3f;

        /// <summary>操作不可エフェクト</summary>
        private CanNotTouchCardVfx _canNotTouchCardVfx;

        /// <summary>
        /// Registers steps only; nothing visual happens until the sequence is played, except the
        /// input lock switched on directly below.
        /// </summary>
        public EvolveVfx( BattleCardBase card ,Wizard.Battle.Resource.IBattleResourceMgr resourceMgr )
        {
            // Captured for the label and mesh toggles in later steps.
            var cardTemplate = card.BattleCardView.CardTemplate;

            var cardPos = Vector3.zero;
            GameObject ef2;
            // Filled by the WaitLoadEffectVfx callbacks and read through lambdas by PlayEffectVfx,
            // so they must not be read before the load step has run.
            GameObject effect1GameObject = null, effect2GameObject = null, effect3GameObject = null;
            // Set when the drop step runs, then read by the field effect, landing effect and
            // evolve-effect callback that follow it.
            Vector3 cardFinalGlobalPosition = Vector3.zero;

            // Called directly rather than registered, so input is blocked from construction time
            // and not from playback time.
            ToggleTouchable(false);

            this.Register(InstantVfx.Create(() =>
            {
                var mgr = BattleMgrBase.GetIns();

                // Turn-end button, menu and log button are hidden only when the evolving card
                // belongs to the local player.
                if (card.SelfBattlePlayer.IsPlayer)
                {
                    mgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.HideBtn();
                    mgr.BattleUIContainer.DisableMenu();
                    BattleLogManager.GetInstance().DisableButton();  //バトルログボタンを非アクティブに
                }

                var detailCard = mgr.DetailMgr.DetailPanelControl._card;
                // Closes the detail panel only when it is showing this very card.
                if( null != detailCard && detailCard == card )
                {
                    mgr.BattlePlayer.PlayerBattleView.HideDetailPanel();
                }

                if (GameMgr.GetIns().IsWatchBattle)
                {
                    var watch = mgr as NetworkWatchBattleMgr;
                    // When watching a battle, a reset-position effect for this card is queued at
                    // once.
                    if( watch != null ) mgr.VfxMgr.RegisterImmediateVfx(watch.CreateVfxResetPositionByCardBase(card, null));
                }
                
            }));
            
            // 召喚演出開始
            this.Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetEffectMgr().Start
                    (
                            EffectMgr.EffectType.CMN_CARD_EVO_4,
                            card.BattleCardView.GameObject.transform.position
                    );
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CARD_SELECT_3);	// 召喚時SE再生
            }));


            // 一帯に読み込む
            CardParameter param = card.BaseParameter;
            // Takes the first evolve effect path, or an empty string when the card has none; the
            // same value is later passed to BattleEffectPlaybackVfx.
            string effect1Path = param.EvolEffectPath.Length <= 0 ? string.Empty : param.EvolEffectPath[0];

            // Loads the card's effect resource and the three shared evolve effects side by side;
            // the callbacks store the loaded objects in the captured locals.
            var parallel = ParallelVfxPlayer.Create
                (
                        new WaitLoadResourceVfx(new string[] { Cute.Toolbox.ResourcesManager.GetAssetTypePath(effect1Path, Cute.ResourcesManager.AssetLoadPathType.Effect2D) }, () => { }),
                        new WaitLoadEffectVfx("cmn_card_evo_1", (e) => { effect1GameObject = e; }),
                        new WaitLoadEffectVfx("cmn_card_evo_2", (e) => { effect2GameObject = e; }),
                        new WaitLoadEffectVfx("cmn_card_evo_3", (e) => { effect3GameObject = e; })
                );


            // Wraps the parallel loading in the loading indicator, so the sequence waits here
            // until every load has finished.
            var NowLoading = UIManager.GetInstance().CreateNowLoadingVfx(parallel);
            this.Register(NowLoading);
           




            this.Register(InstantVfx.Create(() =>{card.BattleCardView._inPlayFrameEffect.HideFrameEffect();}));   // アニメーション中には進化枠はいらない
            
            
            // 進化可能ターン解除
            BattlePlayerBase selfPlayer = card.SelfBattlePlayer;
            // Its arguments are read now, at construction, not when the step plays.
            this.Register(new UpdateEpVfx(selfPlayer.BattleView, selfPlayer.EvolCount, selfPlayer.EvolveWaitTurnCount));

            // UI変更
            this.Register( InstantVfx.Create( ()=>
            {
                selfPlayer.BattleView.EpIcon.GetComponent<UISprite>().spriteName = "battle_icon_evo_off";
            }) );
            
            // バトル進化トレイルエフェクト
            this.Register( CreateEvolveTrailEffect(card) );

            VfxBase startEmotionVfx;
            // Cycles the emotion over three variants: a cumulative count of 1 gives 1, 2 gives 2,
            // 3 gives 3, and 4 wraps back to 1. A count of 0 gives (-1 % 3) + 1 = 0 in C#, which
            // falls to the default EVOLUTION_1.
            switch ((card.SelfBattlePlayer._cumulativeEvolutionCount - 1) % 3 + 1)
            {
                case 2:
                    startEmotionVfx = card.SelfBattlePlayer.Emotion.PlayEmotion(ClassCharaPrm.EmotionType.EVOLUTION_2, SHOW_EMOTION_TIME);
                    break;
                case 3:
                    startEmotionVfx = card.SelfBattlePlayer.Emotion.PlayEmotion(ClassCharaPrm.EmotionType.EVOLUTION_3, SHOW_EMOTION_TIME);
                    break;
                default:
                    startEmotionVfx = card.SelfBattlePlayer.Emotion.PlayEmotion(ClassCharaPrm.EmotionType.EVOLUTION_1, SHOW_EMOTION_TIME);
                    break;
            }

            // ★進化しているクラスのみの進化演出開始
            this.Register(InstantVfx.Create(() =>
            {
                // The emotion effect is built at construction but queued as an immediate effect
                // only when this step runs, so it plays alongside the following steps.
                card.SelfBattlePlayer.BattleMgr.VfxMgr.RegisterImmediateVfx(startEmotionVfx);
            }));

            {
                this.Register( InstantVfx.Create( ()=>
                {
                    // Cast assumes the player's class object is a ClassBattleCardBase; any other
                    // type throws an InvalidCastException.
                    ClassBattleCardBase selfBattleCardBase = (ClassBattleCardBase) card.SelfBattlePlayer.Class;
                    selfBattleCardBase.ClassBattleCardView.StartOutFrame();
                } ) );
            }

            // カメラ移動その他
            // ※移動が終わる前にエフェクト開始する必要がある
            this.Register( ParallelVfxPlayer.Create(
                InstantVfx.Create( () =>
                {
                    //カード背景のグローバルシェーダーエフェクトカラー変更
                    cardPos = card.BattleCardView.GameObject.transform.localPosition;       // 元の位置を保存
                    // This fade-in is paired with the fade-out in the flip step further down.
                    card.BattleCardView.m_BackGround.SetShaderGlobalColorBG.ChangeGlobalShaderColorFadeIn();
                    card.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler( new Vector3( -10, 180, 0 ) );
                    // Stops tweens on the wrapper before zeroing its transform, so a running tween
                    // cannot overwrite the reset values.
                    iTween.Stop( card.BattleCardView.CardWrapObject );
                    card.BattleCardView.CardWrapObject.transform.localPosition = Vector3.zero;
                    card.BattleCardView.CardWrapObject.transform.localRotation = Quaternion.identity;
                    // Shows the base attack and life during the zoom; evolved values are written
                    // later.
                    card.BattleCardView.UpdateOffence( card.BaseParameter.Atk );
                    card.BattleCardView.UpdateLife( card.BaseParameter.Life );

                    // Moves the card toward the camera and turns it from y=180 to y=0 over 0.5 s,
                    // while effect 1 plays and a 0.25 s wait runs in parallel.
                    iTween.MoveTo( card.BattleCardView.GameObject, iTween.Hash(
                            "position", new Vector3( -0.25f, -0.25f, -1.2f ),
                            "time", 0.5f,
                            "easetype", iTween.EaseType.easeInOutExpo
                            ) );
                    iTween.RotateTo( card.BattleCardView.GameObject, iTween.Hash(
                            "y", 0,
                            "time", 0.5f,
                            "easetype", iTween.EaseType.easeInOutExpo
                            ) );
                } ),
                new PlayEffectVfx( ()=>{return  effect1GameObject; }, card.BattleCardView.GameObject.transform ),
                WaitVfx.Create( 0.25f ) // フィールドに来るまで少し待つ
                ) );
            
            
            // Switches the template to its normal-card look with field meshes, skill icon and
            // field stat labels hidden.
            this.Register( InstantVfx.Create( () =>
            {
                // バトルカードをノーマルに切り替える
                cardTemplate.NormalCardBaseMeshTemp.gameObject.SetActive( true );
                cardTemplate.CardNormalTemp.gameObject.SetActive( true );
                cardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive( false );
                cardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive( false );
                cardTemplate.NormalAtkLabelTemp.gameObject.SetActive( true );
                cardTemplate.NormalLifeLabelTemp.gameObject.SetActive( true );
                cardTemplate.FieldNormalMeshTemp.gameObject.SetActive( false );
                cardTemplate.SkillIconTemp.gameObject.SetActive( false );

                // Also set again after the image change further down.
                card.BattleCardView.InPlayModelActive = false;
            } ));



            // カメラが揺れた後の間
            this.Register( WaitVfx.Create( 0.25f ) );

            

            var parallelVfx = ParallelVfxPlayer.Create();
            for( int count = 0; count < 5; count++ )
            {
                // Five shakes with growing strength, 0, 0.02, 0.04, 0.06 and 0.08 on each axis,
                // each 0.1 s long with a third argument of count × 0.1, that is 0 to 0.4.
                parallelVfx.Register( card.BattleCardView.m_BattleCamera.ShakeCamera( Vector3.one * ( count * 0.02f ), 0.1f, (count * 0.1f) ) );
            }
            // Effect 2 plays in the same parallel group as the shakes.
            parallelVfx.Register( new PlayEffectVfx( ()=>{ return effect2GameObject; }, card.BattleCardView.Transform ) );
            this.Register( parallelVfx );


            // 待ち
            this.Register( WaitVfx.Create( 0.30f ) );

            

            this.Register( InstantVfx.Create( () =>
            {
                card.BattleCardView.CardWrapObject.SetActive( false );
                // Card stats are read when this step runs, after the evolution has been applied to
                // the model.
                card.BattleCardView.UpdateParameterView( card.Atk, card.Life, card.Cost, card.BaseParameter.CardName, card.IsInplay );
            } ));
            // Changes the card's image to the evolved one before the labels below are rewritten.
            this.Register(new EvolveImageChangeVfx( card, resourceMgr ));

            this.Register( InstantVfx.Create( () =>
            {
                // Labels show the parameter's evolved attack and life, not the card's current
                // values; the refresh step near the end updates them again.
                cardTemplate.NormalAtkLabelTemp.text = param.EvoAtk.ToString();
                cardTemplate.NormalLifeLabelTemp.text = param.EvoLife.ToString();
                card.BattleCardView.UpdateCostWithoutFixedUse( param.Cost );
                cardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive( false );
                cardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive( false );
                cardTemplate.SkillIconTemp.gameObject.SetActive( false );
                cardTemplate.FieldNormalMeshTemp.gameObject.SetActive( false );
                cardTemplate.FieldEvolMeshTemp.gameObject.SetActive( false );
                card.BattleCardView.CardWrapObject.SetActive( false );

                card.BattleCardView.InPlayModelActive = false;

            } ) );

            // Ends the camera shaking started above before the card is shown again.
            this.Register(card.BattleCardView.m_BattleCamera.ShakeComplete());

            //カメラが一番手前に戻り、カメラのエフェクトがかかる。
            this.Register(ParallelVfxPlayer.Create
                (
                    InstantVfx.Create(() =>
                    {
                        // Stops the zoom tweens and snaps the card to their end position, so the
                        // rotation below starts from a known pose.
                        iTween.Stop(card.BattleCardView.GameObject);
                        card.BattleCardView.GameObject.transform.position = new Vector3(-0.25f, -0.25f, -1.2f);
                        card.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(new Vector3(-10, 0, 0));

                        // Spins the card by 0.97 of a full turn about y in 0.3 s while effect 3
                        // plays.
                        iTween.RotateBy(card.BattleCardView.GameObject, iTween.Hash
                        (
                            "y", 0.97f,
                            "time", 0.3f,
                            "easetype", iTween.EaseType.easeOutQuad
                        ));
                    }),

                    new PlayEffectVfx(() =>{ return effect3GameObject; }, card.BattleCardView.GameObject.transform)));

            // 進化後の絵でカードを出す
            this.Register( InstantVfx.Create( () =>
            {
                // Shows the card again after it was hidden before the image change, now with the
                // evolved art.
                card.BattleCardView.CardWrapObject.SetActive( true );
            } ) );

            this.Register(WaitVfx.Create( 0.30f));

            this.Register(InstantVfx.Create(() =>
            {
                // Adds 0.05 turn over 1.2 s, so with the earlier 0.97 the card ends 1.02 turns
                // from its starting angle.
                iTween.RotateBy(card.BattleCardView.GameObject, iTween.Hash
                (
                    "y", 0.05f,
                    "time", 1.2f,
                    "easetype", iTween.EaseType.easeOutQuad
                ));
            }));

            //1秒エフェクト見せて
            this.Register( WaitVfx.Create( 1f ) );
            // Checked once at construction; at 60 fps an extra 0.2 s is added to the 1 s wait.
            if( QualityManager.GetFrameRate() == 60 )
            {
                this.Register( WaitVfx.Create( 0.2f ) );
            }


            {
                this.Register( InstantVfx.Create( () =>
                {
                    ClassBattleCardBase selfBattleCardBase = (ClassBattleCardBase) card.SelfBattlePlayer.Class;
                    // Paired with StartOutFrame above.
                    selfBattleCardBase.ClassBattleCardView.StartIntoFrame();
                } ) );
            }
            


            // 待ち
            this.Register( WaitVfx.Create( 0.2f ) );

            // ※ひっくり返る演出
            this.Register( InstantVfx.Create( () =>
            {
                //カード背景のグローバルシェーダーエフェクトカラー変更
                card.BattleCardView.m_BackGround.SetShaderGlobalColorBG.ChangeGlobalShaderColorFadeOut();

                // Puts the card back at the local position saved in the zoom step and hides it,
                // while the set effect takes its place at the zoom position.
                GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SUMMON_CARD_DROP );
                card.BattleCardView.GameObject.transform.localPosition = cardPos;
                card.BattleCardView.GameObject.transform.rotation = Quaternion.identity;
                card.BattleCardView.CardWrapObject.SetActive( false );

                // Stored in ef2 but replaced by the next step before it is used.
                ef2 = GameMgr.GetIns().GetEffectMgr().Start(
                        EffectMgr.EffectType.CMN_CARD_SET_2,
                        new Vector3( -0.25f, -0.25f, -1.2f )
                        ).GetGameObjIns();
                ef2.transform.rotation = Quaternion.identity;
            } ) );

            // ※登場
            this.Register( new EvolveUnitMaskCardInPlayVfx( card.BattleCardView, true ) );
            this.Register( InstantVfx.Create( () =>
            {
                
                // This effect object is the one moved down to the card's slot.
                ef2 = GameMgr.GetIns().GetEffectMgr().Start(
                        EffectMgr.EffectType.CMN_CARD_SET_3,
                        new Vector3( -0.25f, -0.25f, -1.2f )
                        ).GetGameObjIns();

                // バトル場に落ちていくまでの待機
                float randomAngle = UnityEngine.Random.value * 360;
                // Final world position of the card in the in-play row, also used by every later
                // step that needs the landing point.
                cardFinalGlobalPosition = card.SelfBattlePlayer.BattleView.InPlayView.GetPositionInView( card.BattleCardView, true );

                // A random angle gives the fall a different approach direction each time; the
                // quadratic Bezier runs from the effect's position via startPos to the slot.
                Vector3 startPos = cardFinalGlobalPosition + MotionUtils.GetPositionByAngle( randomAngle );
                Vector3[] pos = MotionUtils.GetBezierQuad( ef2.transform.position, startPos, cardFinalGlobalPosition, 10 );
                GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SUMMON_FALL );
                iTween.MoveTo( ef2, iTween.Hash(
                        "path", pos,
                        "time", 0.4f,
                        "easetype", iTween.EaseType.easeInQuad
                        ) );
            } ) );
            // Matches the 0.4 s fall tween above.
            this.Register( WaitVfx.Create( 0.4f ) );
            this.Register( ParallelVfxPlayer.Create(
                card.BattleCardView.m_BattleCamera.ShakeCamera( Vector3.one * ( card.Cost * 0.03f ), 0.3f ),
                InstantVfx.Create( () =>
                {
                    // Field effect is placed at the slot position computed in the drop step.
                    card.BattleCardView.m_BackGround.StartFieldSetEffect( cardFinalGlobalPosition );
                } )
                ) );

            //※Effect再生
            EffectMgr.EngineType effectType = param.EvoEffectType;
            // First evolve sound path, or an empty string when there is none.
            string soundType = param.EvolSePath.Length <= 0 ? string.Empty : param.EvolSePath[0];
            this.Register( new BattleEffectPlaybackVfx( effect1Path, effectType, soundType, ( effectBattle ) =>
             {
                // The position is passed as a callback so its value is read when the effect runs,
                // after the drop step has set it.
                return new EvolveEffectBattleVfx( effectBattle, card.BattleCardView, resourceMgr, () => { return cardFinalGlobalPosition; } );
            } ) );

            // Loads the voice before the next step plays the evolve voice.
            this.Register( new WaitLoadVoiceResourceVfx(card.BattleCardView, card.BattleCardView.VoiceInfo.VoiceId ) );
            this.Register( new PlayCRISoundVfx(card.BattleCardView, card.BattleCardView.VoiceInfo.GetEvoVoice().Voice ) );

            // Stat refresh runs in parallel with placing the card on its slot.
            this.Register( ParallelVfxPlayer.Create(
                    // 進化したステータスの更新
                    RefreshAttackAndHealthAfterEvolve( card ),

                    InstantVfx.Create( () =>
                    {
                        var obj = card.BattleCardView.GameObject;
                        // Random tilt of -20 to 20 degrees on x and y for the landing pose.
                        var randomV = new Vector3( UnityEngine.Random.value * 40 - 20, UnityEngine.Random.value * 40 - 20, 0 );

                        // Places the card on its slot, shows it with its skill icon, and lifts it
                        // to z -0.2 in 0.2 s.
                        obj.transform.position = cardFinalGlobalPosition;
                        cardTemplate.SkillIconTemp.gameObject.SetActive( true );
                        card.BattleCardView.CardWrapObject.SetActive( true );

                        iTween.MoveTo( card.BattleCardView.GameObject, iTween.Hash(
                                "z", -0.2f,
                                "time", 0.2f,
                                "easetype", iTween.EaseType.easeOutQuad
                                ) );
                        iTween.RotateTo( card.BattleCardView.GameObject, iTween.Hash(
                                "rotation", randomV,
                                "time", 0.2f,
                                "easetype", iTween.EaseType.easeOutQuad
                                ) );
                    } )
                ) );

            this.Register( InstantVfx.Create( () => 
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SUMMON_LANDING );
            } ) );
            // 後始末
            this.Register( InstantVfx.Create( () =>
            {
                // Landing effect is placed 0.02 below the slot position.
                var vector = cardFinalGlobalPosition;
                vector.y -= 0.02f;
                GameMgr.GetIns().GetEffectMgr().Start(
                            EffectMgr.EffectType.CMN_CARD_LANDING_1,
                            vector );
            } ) );

            // Ends the landing camera shake.
            this.Register( SequentialVfxPlayer.Create(
                card.BattleCardView.m_BattleCamera.ShakeComplete()
            ) );


            this.Register( InstantVfx.Create( () =>
            {
             
            } ) );

            this.Register( WaitVfx.Create( 0.1f ) );
            // FallToGroundVfx runs after a 0.1 s wait and is followed by a 0.3 s wait.
            this.Register( new FallToGroundVfx( card.BattleCardView.GameObject ) );
            this.Register( WaitVfx.Create( 0.3f ) );
            // ボイスが終わるまで待つ
            this.Register( WaitVfx.Create( card.BattleCardView.VoiceInfo.GetEvoVoice().WaitTime ) );
            //再配置を待ってから戻す
            this.Register( card.SelfBattlePlayer.BattleView.InPlayView.OneTimeRearrangeInplay(0.1f));
            this.Register(WaitVfx.Create(0.1f));
            // 操作不可解除
            this.Register( InstantVfx.Create( () => ToggleTouchable( true ) ) );
        }
        
        /// <summary>
        /// 操作不可表示のON/OFF
        /// </summary>
        /// <param name="on"></param>
        private void ToggleTouchable( bool on )
        {
            // Shows or removes the input-blocking effect and, only during the local player's turn,
            // shows or hides the turn-end button, menu and battle log button to match.
            var battleMgr = BattleMgrBase.GetIns();
            BattlePlayerView battlePlayerView = BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView;

            // Ending the block both stops the effect and clears the field, so a later call can
            // create a new one.
            if( on && _canNotTouchCardVfx != null )
            {
                _canNotTouchCardVfx.End();
                _canNotTouchCardVfx = null;
            }
            else if( _canNotTouchCardVfx == null )
            {
                // Otherwise, if none is held, a new effect is created and queued as an immediate
                // effect so it starts without waiting for the queue.
                _canNotTouchCardVfx = new CanNotTouchCardVfx();
                battleMgr.VfxMgr.RegisterImmediateVfx( _canNotTouchCardVfx );
            }
            
            // The buttons and menu are left untouched when it is not the local player's turn.
            if (battleMgr.BattlePlayer.IsSelfTurn)
            {
                if (on)
                {
                    // Turn-end button, menu and battle log button are shown again once the
                    // animation has finished.
                    battlePlayerView.ShowTurnEndButton( true );
                    battleMgr.BattleUIContainer.EnableMenu();
                    BattleLogManager.GetInstance().EnableButton();  //バトルログボタンを表示する
                }
                else
                {
                    battlePlayerView.TurnEndButtonUI.HideBtn();
                    battleMgr.BattleUIContainer.DisableMenu();
                    BattleLogManager.GetInstance().DisableButton();  //バトルログボタンを非表示
                }
            }
        }
    }
}
