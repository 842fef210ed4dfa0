/*
 * Builds the sequence that puts a summoned card on the board. Each constructor queues instant
 * steps and sub-vfx on this sequential player: first a view reset and a move into the in-play
 * layout, then the summon effect, the lifted and tilted appearance, and the bouncing landing. When
 * BattleMgrBase reports IsRecovery, the builders return NullVfx or only activate the card, so no
 * effect, voice or tween is queued. The overflow subclass reuses the protected builders but places
 * the card in an overflow slot and ends by destroying it. ChangeInPlayViewVfx swaps a card's hand
 * template for its field template.
 */
using System;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class SummonCardInPlayVfx : SequentialVfxPlayer
    {
        public SummonCardInPlayVfx()
        {
        }

        /// <summary>
        /// Full path. The reset comes first so later steps start from the base parameters. After
        /// the landing, the draw flag is cleared only if the card is still in play, and the card's
        /// on-summon skill effects are queued last.
        /// </summary>
        public SummonCardInPlayVfx(BattleCardBase pickCard, bool playVoice, IBattleResourceMgr resourceMgr, VfxBase summonEffect)
        {
            Register(InstantVfx.Create(() =>
            {
                pickCard.BattleCardView.ResetCardView(pickCard.BaseParameter);
            }));
            Register(PrepareCardForSummonVfx(pickCard));
            Register(LoadAndPlaySummonEffectVfx(pickCard, resourceMgr, summonEffect));
            Register(CardAppearanceVfx(pickCard, playVoice));
            Register(CardLandingVfx(pickCard));
            Register(InstantVfx.Create(() =>
            {
                if (pickCard.IsInplay) pickCard.SetOnDraw(false);
            }));
            
            Register(pickCard.SkillApplyInformation.AllSkillEffectStartOnSummon());
        }

        /// <summary>
        /// Short path with no summon effect, voice or landing: reset, reposition and template swap,
        /// then one instant step activates the card and clears its draw flag.
        /// </summary>
        public SummonCardInPlayVfx(BattleCardBase pickCard)
        {
            Register(InstantVfx.Create(() =>
            {
                pickCard.BattleCardView.ResetCardView(pickCard.BaseParameter);
            }));
            Register(PrepareCardForSummonVfx(pickCard));
            Register(InstantVfx.Create(() =>
            {
                pickCard.BattleCardView.GameObject.SetActive(true);
                if (pickCard.IsInplay) pickCard.SetOnDraw(false);
            }));
        }

        /// <summary>
        /// Repositioning and the template swap run side by side. The instant part restores unit
        /// scale, clears isHiddenFromInPlayView (which SummonCardPreperationVfx set while the card
        /// waited) and moves the card to the local position the in-play view gives for it.
        /// </summary>
        protected VfxBase PrepareCardForSummonVfx(BattleCardBase pickCard)
        {
            return ParallelVfxPlayer.Create(
                    InstantVfx.Create(() =>
                    {
                        pickCard.BattleCardView.GameObject.transform.localScale = UnityEngine.Vector3.one;
                        pickCard.BattleCardView.isHiddenFromInPlayView = false;
                        var ownerPlayer = pickCard.SelfBattlePlayer;
                        UnityEngine.Vector3 position = ownerPlayer.BattleView.InPlayView.GetPositionInView(pickCard.BattleCardView,false);
                        pickCard.BattleCardView.GameObject.transform.localPosition = position;
                    }),
                    new ChangeInPlayViewVfx(pickCard.BattleCardView)
                );
        }

        /// <summary>
        /// Chooses the summon effect. In recovery it returns NullVfx. When the SHOW_BATTLE_EFFECT
        /// preference reads false, it returns a caller-supplied summonEffect as is, or builds one
        /// from the card's summon effect path, type and sound path. When the preference reads true,
        /// it returns NullVfx.
        /// </summary>
        protected VfxBase LoadAndPlaySummonEffectVfx(BattleCardBase pickCard, IBattleResourceMgr resourceMgr, VfxBase summonEffect)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return NullVfx.GetInstance();
            }
            if (!PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT))
            {
                if (summonEffect != null) return summonEffect;
                var baseParam = pickCard.BaseParameter;
                var seq = SequentialVfxPlayer.Create();
                // eb is filled only by the load callback, so the effect is built inside the
                // DelaySetupVfx factory; constructing SummonEffectBattleVfx directly here would
                // capture a null eb.
                EffectBattle eb = null;
                seq.Register(new SkillBase.WaitEffectLoadVfx(
                    baseParam.SummonEffectPath, baseParam.SummonEffectType, baseParam.SummonSePath, resourceMgr,
                    effectBattle => { eb = effectBattle; }));
                // The position is passed as a function, so it is read from the card's transform
                // when the effect asks for it, not at build time.
                seq.Register(new DelaySetupVfx(() => new SummonEffectBattleVfx(eb, pickCard.BattleCardView, resourceMgr, () => pickCard.BattleCardView.Transform.position)));

                return seq;
            }
            else
            {
                return NullVfx.GetInstance();
            }
        }

        /// <summary>
        /// Appearance: the mask step always comes first. In recovery the card is only activated.
        /// Otherwise the voice resource is loaded when playVoice is set, the card is shown, lifted
        /// and tilted, the voice plays, and a 0.1 s wait ends the step.
        /// </summary>
        protected VfxBase CardAppearanceVfx(BattleCardBase pickCard, bool playVoice)
        {
            var seq = SequentialVfxPlayer.Create();
            seq.Register(pickCard.CreateMaskCardInPlayVfx());
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                seq.Register(InstantVfx.Create(() =>
                {
                    pickCard.BattleCardView.GameObject.SetActive(true);
                }));
            }
            else
            {
                if (playVoice)
                {
                    seq.Register(new WaitLoadVoiceResourceVfx(pickCard.BattleCardView, pickCard.BattleCardView.VoiceInfo.VoiceId));
                }
                seq.Register(
                    InstantVfx.Create(() =>
                    {
                        // Each tilt axis is Random.value*40-20, so it lies between -20 and 20
                        // degrees; a Random.value of 0.25 gives 0.25*40-20 = -10.
                        UnityEngine.Vector3 rotation = new UnityEngine.Vector3(UnityEngine.Random.value * 40f - 20f,
                                                                        UnityEngine.Random.value * 40f - 20f,
                                                                        0);
                        pickCard.BattleCardView.GameObject.SetActive(true);
                        // The lift and the tilt both take 0.2 s; FallToGroundVfx later tweens z
                        // back to 0.
                        iTween.MoveTo(pickCard.BattleCardView.CardWrapObject,
                            iTween.Hash("z", -0.2f,
                                        "time", 0.2f,
                                        "easetype", iTween.EaseType.easeOutQuad));
                        iTween.RotateTo(pickCard.BattleCardView.CardWrapObject,
                            iTween.Hash("rotation", rotation,
                                        "time", 0.2f,
                                        "easetype", iTween.EaseType.easeOutQuad));
                    })
                );
                if (playVoice)
                {
                    IReadOnlyVoiceInfo v = pickCard.BattleCardView.VoiceInfo;
                    // A token summon voice takes precedence when the card has one; otherwise the
                    // play voice is picked from the player pair and the card's
                    // ExecutedFixedUseCostIndex.
                    var voiceAndWaitTime = v.HasSummonTokenVoice ?
                        v.GetSummonTokenVoice() :
                        v.GetPlayVoice(pickCard.BattleCardView.PlayerInfoPair, pickCard.ExecutedFixedUseCostIndex);

                    seq.Register(new PlayCRISoundVfx(pickCard.BattleCardView, voiceAndWaitTime.Voice));
                }
                seq.Register(WaitVfx.Create(0.1f));
            }
            return seq;
        }

        /// <summary>
        /// Landing: FallToGroundVfx drops and settles the card, 0.25 s later the landing sound
        /// plays, then the landing effect is spawned, and a 0.05 s wait closes the step. Recovery
        /// gets NullVfx.
        /// </summary>
        protected VfxBase CardLandingVfx(BattleCardBase pickCard)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return NullVfx.GetInstance();
            }
            var seq = SequentialVfxPlayer.Create();
            seq.Register(new FallToGroundVfx(pickCard.BattleCardView.CardWrapObject));
            seq.Register(WaitVfx.Create(0.25f));
            seq.Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_LANDING);
            }));
            seq.Register(InstantVfx.Create(() =>
            {
                UnityEngine.Vector3 playPosition = pickCard.BattleCardView.GameObject.transform.position;
                // The landing effect is spawned 0.02 lower on y than the card's world position.
                playPosition.y -= 0.02f;
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_LANDING_1, playPosition, null);
            }));
            seq.Register(WaitVfx.Create(0.05f));
            return seq;
        }

    }

    //召喚エフェクト後着地エフェクト
    public class FallToGroundVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// In recovery the constructor queues nothing and leaves an empty sequence. Otherwise one
        /// instant step starts the drop to local z 0 over 0.5 s with a bounce ease and restarts the
        /// rotation.
        /// </summary>
        public FallToGroundVfx(UnityEngine.GameObject cardGameObject)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;
            }
            this.Register(InstantVfx.Create(() =>
            {
                UnityEngine.Vector3 rotation = new UnityEngine.Vector3(UnityEngine.Random.value * 40f - 20f,
                                                                        UnityEngine.Random.value * 40f - 20f,
                                                                        0);
                //着地
                iTween.MoveTo(cardGameObject,
                    iTween.Hash("z", 0f,
                                "time", 0.5f,
                                "islocal", true,
                                "easetype", iTween.EaseType.easeOutBounce));
                //浮上中の回転止めるため全部止めて回転だけやり直す
                var components = cardGameObject.GetComponents<iTween>();
                // DestroyImmediate removes the matching rotate tweens at once, before the RotateTo
                // calls below add new ones. The MoveTo just started is a move tween and keeps
                // running.
                foreach (var comp in components)
                {
                    if (comp.type == "rotate")
                    {
                        UnityEngine.Object.DestroyImmediate(comp);
                    }
                }
                // Two stages: tilt to a fresh random angle over 0.2 s, then, after a 0.2 s delay
                // that lets the first stage finish, spring back to zero rotation over 0.5 s.
                iTween.RotateTo(cardGameObject,
                    iTween.Hash("rotation", rotation,
                                "time", 0.2f,
                                "easetype", iTween.EaseType.easeInQuad));
                iTween.RotateTo(cardGameObject,
                    iTween.Hash("rotation", UnityEngine.Vector3.zero,
                                "time", 0.5f,
                                "delay", 0.2f,
                                "easetype", iTween.EaseType.easeOutElastic));
            }));
        }
    }

    /// <summary>
    /// Overflow variant: its constructor implicitly chains to the empty base constructor, so
    /// nothing from the full path is queued. It skips the reset, voice, landing and skill effects,
    /// and registers DestroyOverflowCard last, after the appearance.
    /// </summary>
    public class SummonOverflowCardInPlayVfx : SummonCardInPlayVfx
    {
        public SummonOverflowCardInPlayVfx(BattleCardBase pickCard, int overflowIndex, IBattleResourceMgr resourceMgr, VfxBase summonEffect)
        {
            Register(PrepareOverflowCardForSummonVfx(pickCard, overflowIndex));
            Register(LoadAndPlaySummonEffectVfx(pickCard, resourceMgr, summonEffect));
            Register(CardAppearanceVfx(pickCard, false));
            Register(new DestroyOverflowCard(pickCard.BattleCardView, pickCard.SelfBattlePlayer, resourceMgr));
        }

        private VfxBase PrepareOverflowCardForSummonVfx(BattleCardBase pickCard, int overflowIndex)
        {
            return ParallelVfxPlayer.Create(
                    InstantVfx.Create(() =>
                    {
                        var ownerPlayer = pickCard.SelfBattlePlayer;
                        // The slot position comes from overflowIndex and from whether
                        // pickCard.IsPlayer is set.
                        UnityEngine.Vector3 position = ownerPlayer.BattleView.InPlayView.GetPositionInOverflowList(overflowIndex, pickCard.IsPlayer);
                        pickCard.BattleCardView.GameObject.transform.localPosition = position;
                    }),
                    new ChangeInPlayViewVfx(pickCard.BattleCardView)
                );
        }
    }

    /// <summary>
    /// 通常カメラでの演出に切り替え
    /// </summary>
    public class ChangeInPlayViewVfx : VfxBase
    {
        private readonly IBattleCardView _view;
        public ChangeInPlayViewVfx(IBattleCardView view)
        {
            _view = view;
        }
        /// <summary>
        /// Finishes within Play. The view is reset, the hand card template is hidden, the field
        /// mesh is shown and the in-play model is flagged active. For units, the hand parameter
        /// panel (when present) and the normal attack and life labels are hidden, and the parents
        /// of the in-play labels are shown. A view whose card IsUnit must be a UnitBattleCardView,
        /// or the cast throws.
        /// </summary>
        public override void Play()
        {
            base.Play();
            
            _view.ResetCardView(_view.CardInfo.BaseParameter);
            CardTemplate template = _view.GameObject.GetComponent<CardTemplate>();
            template.CardNormalTemp.gameObject.SetActive(false);
            template.FieldNormalMeshTemp.gameObject.SetActive(true);
            _view.InPlayModelActive = true;

            if (_view.CardInfo.IsUnit)
            {
                UnitBattleCardView view = (UnitBattleCardView)_view;
                if (view._handParameterInfo != null)
                {
                    view._handParameterInfo.SetActive(false);
                }
                template.NormalAtkLabelTemp.gameObject.SetActive(false);
                template.NormalLifeLabelTemp.gameObject.SetActive(false);
                template.AtkLabelTemp.transform.parent.gameObject.SetActive(true);
                template.LifeLabelTemp.transform.parent.gameObject.SetActive(true);

            }
            IsEnd = true;
        }
    }
}
