/*
 * Ends a target-selection phase. The sequence first fades the global background color out if the
 * first target's shader had faded in. It then relights the can-attack frame on the acting side's
 * attackable cards that were not targets. If any target is in hand, it blocks touches, hides hand
 * frames, returns the targets to the acting player's hand with a cost refresh, waits 0.2 s and
 * lifts the block. Otherwise it hides in-play frames and drops in-play targets back onto the
 * board. The acting card's side log is stopped last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Extension;
using Random = System.Random;

namespace Wizard.Battle.View.Vfx
{
    public class StopSkillSelectVfx : SequentialVfxPlayer
    {
        private IList<BattleCardBase> _targetCards;
        private BattleCardBase m_ActCard;
        private HandViewBase m_HandView;

        public StopSkillSelectVfx(IList<BattleCardBase> list, BattleCardBase actCard, HandViewBase handView, bool isTurnEnd)
        {
            this._targetCards = list;
            this.m_ActCard = actCard;
            this.m_HandView = handView;
            // Built and registered once in the constructor; the closures read the target list when
            // they run.
            Register(StopSelectVfx());
        }

        public VfxBase StopSelectVfx()
        {
            var sequential = Create();

            sequential.Register(InstantVfx.Create(() =>
            {
                // An empty list skips the fade; only the first target's background is checked.
                if (_targetCards.Count > 0)
                {
                    SetShaderGlobalColorBG shaderColor =
                        _targetCards[0].BattleCardView.m_BackGround.SetShaderGlobalColorBG;
                    if (shaderColor.IsFadeIn)
                    {
                        shaderColor.ChangeGlobalShaderColorFadeOut();
                    }
                }
            }));
            
            sequential.Register(ShowNonTargetCardAttackEffects());
            
            // The hand branch runs if any target is in hand, and then every target in the list
            // goes through the hand return.
            switch (_targetCards.Any(card => card.IsInHand))
            {
                //手札にいる場合アニメーション
                case true:
                    // Registered immediately through the manager, outside this sequence, and ended
                    // after the hand cards settle.
                    CanNotTouchCardVfx _canNotTouchCardVfx = new CanNotTouchCardVfx();
                    sequential.Register(InstantVfx.Create(() =>
                    {
                        BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
                    }));
                    sequential.Register(HideInHandSelectFrames());
                    sequential.Register(ReturnHandCardsBack());
                    sequential.Register(WaitVfx.Create(0.2f));
                    sequential.Register(InstantVfx.Create(() =>
                    {
                        _canNotTouchCardVfx.End();
                    }));
                    break;
                //場にいる場合アニメーション
                case false:
                    sequential.Register(HideInPlaySelectFrames());

                    // Drop animations run only when at least one target is in play; class cards
                    // among the targets get an empty step.
                    if (_targetCards.Any(card => card.IsInplay))
                    {
                        sequential.Register(ReturnInPlayCardsBack());
                    }
                    break;
            }

            sequential.Register(InstantVfx.Create(() =>
            {
                StopActCardLog();
            }));
            return sequential;
        }

        private VfxBase ReturnInPlayCardsBack()
        {
            var Parallel = ParallelVfxPlayer.Create();
            //場にいるカードを戻す
            foreach (var card in _targetCards)
            {
                Parallel.Register(ReturnCardToGround(card));
            }
            return Parallel;
        }

        private VfxBase ReturnCardToGround(BattleCardBase targetCard)
        {
            // Class cards get an empty step instead of a drop.
            if (targetCard.IsClass)
            {
                return NullVfx.GetInstance();
            }
            return InstantVfx.Create(() =>
            {
                targetCard.BattleCardView.HideAttackFinished();
                // Running tweens on the card and its wrap template are stopped first so the new
                // tweens start from a still card.
                iTween.Stop(targetCard.BattleCardView.GameObject);
                iTween.Stop(targetCard.BattleCardView.CardTemplate.CardWrapObjTemp);
                // The x position is snapped back to the card's slot before the drop.
                ResetCardPosition(targetCard);
                float aimRotateRate;
                Vector3 beforDropLocalPos = targetCard.BattleCardView.CardWrapObject.transform.localPosition;
                // Tilt scales with how far the card was lifted. For example, z = -20 gives a rate
                // of 0.5, so a random tilt of up to ±20 per axis becomes up to ±10.
                aimRotateRate = -beforDropLocalPos.z / 40;
                Vector3 aimRotation = new Vector3(
                    UnityEngine.Random.value * 40 - 20, UnityEngine.Random.value * 40 - 20,
                    0);
                aimRotation = aimRotateRate * aimRotation;
                // The wrap drops to local z 0 over 0.5 s with a bounce.
                iTween.MoveTo(targetCard.BattleCardView.CardWrapObject, iTween.Hash("z", 0f,
                    "time",
                    0.5f,
                    "islocal", true, "easetype",
                    iTween.EaseType.easeOutBounce));
                iTween.RotateTo(targetCard.BattleCardView.CardWrapObject, iTween.Hash("rotation",
                    aimRotation,
                    "time", 0.2f, "easetype", iTween.EaseType.easeInQuad));
                // After the 0.2 s tilt, a delayed rotation settles the card back to zero over 0.5
                // s.
                iTween.RotateTo(targetCard.BattleCardView.CardWrapObject, iTween.Hash("rotation",
                    Vector3.zero,
                    "time", 0.5f, "delay", 0.2f, "easetype",
                    iTween.EaseType.easeOutElastic));
            });
        }

        private void ResetCardPosition(BattleCardBase targetCard)
        {
            var player = targetCard.SelfBattlePlayer;
            int index = player.BattleView.InPlayView.GetViewIndex(targetCard.BattleCardView);
            // An index of -1 means the view is not in the in-play view, so the position is left
            // alone; otherwise only x changes and y and z are kept.
            if (index != -1)
            {
                var positionInView = player.BattleView.InPlayView.GetPositionInView(index, false);
                targetCard.BattleCardView.GameObject.transform.localPosition = new Vector3(
                    positionInView.x,
                    targetCard.BattleCardView.GameObject.transform.localPosition.y,
                    targetCard.BattleCardView.GameObject.transform.localPosition.z);
            }
        }

        //手札のカードを戻す
        private VfxBase ReturnHandCardsBack()
        {
            // Fetched when the steps are built and used when they run.
            BattleMgrBase battleMgr = BattleMgrBase.GetIns();
            ParallelVfxPlayer parallel = ParallelVfxPlayer.Create();
            foreach (var card in _targetCards)
            {
                BattleCardView targetCardView = card.BattleCardView;

                parallel.Register(InstantVfx.Create(() =>
                {
                    GameObject handCard = targetCardView.GameObject;
                    iTween.Stop(handCard);
                    iTween.Stop(targetCardView.CardTemplate.CardWrapObjTemp);
                    iTween.RotateTo(targetCardView.CardTemplate.CardWrapObjTemp, iTween.Hash("rotation",
                        new Vector3(0,
                            0, 0),
                        "time", 0.2f,
                        "islocal", true, "easetype",
                        iTween.EaseType.easeInCubic));
                    // The card goes under the hand of the acting card's side, chosen by
                    // m_ActCard.IsPlayer.
                    handCard.transform.parent =
                        battleMgr.GetBattlePlayer(m_ActCard.IsPlayer).HandControl
                            .Transform;
                    // The active state is saved and the card is deactivated while its whole
                    // hierarchy is moved to the hand card layer; the saved state is then restored.
                    bool activeFlag = handCard.activeSelf;
                    handCard.SetActive(false);
                    MotionUtils.SetLayerAll(handCard, (int)Layer.HandCard);
                    handCard.SetActive(activeFlag);
                    m_HandView.UnhideCardFromView(targetCardView);
                    targetCardView.HideAttackFinished();
                }));
                // The hand info display and a recalculated cost with its arrow effect run
                // alongside the reset step for each card.
                parallel.Register(targetCardView.ShowHandCardInfo());
                parallel.Register(card.CalcHandCost(isArrowEffect: true).Vfx);
            }

            return parallel;
        }

        private VfxBase HideInPlaySelectFrames()
        {
            return InstantVfx.Create(() =>
            {
                for (var index = 0; index < _targetCards.Count; index++)
                {
                    var targetCard = _targetCards[index];
                    targetCard.BattleCardView._inPlayFrameEffect.ToggleTargetSelectEffect(
                        false);
                }
            });
        }

        private VfxBase HideInHandSelectFrames()
        {
            return InstantVfx.Create(() =>
            {
                for (var index = 0; index < _targetCards.Count; index++)
                {
                    var targetCard = _targetCards[index];
                    targetCard.BattleCardView.ShowInHandFrameEffect(false);
                }
            });
        }

        private VfxBase ShowNonTargetCardAttackEffects()
        {
            var parallel = Wizard.Battle.View.Vfx.ParallelVfxPlayer.Create();
            // Covers the class and in-play cards of the acting card's side; cards in the target
            // list are skipped.
            var actCardList = BattleMgrBase.GetIns().GetBattlePlayer(m_ActCard.IsPlayer).ClassAndInPlayCardList;
            for (var i = 0; i < actCardList.Count; i++)
            {
                var inPlayCard = actCardList[i];
                if (inPlayCard.Attackable && !_targetCards.Contains(inPlayCard))
                {
                    // inPlayCard is declared inside the loop, so each closure keeps its own card.
                    parallel.Register(InstantVfx.Create(() =>
                        inPlayCard.BattleCardView._inPlayFrameEffect.UpdateCanAttackEffect(null,
                            true)));
                }
            }

            return parallel;
        }

        private void StopActCardLog()
        {
            // Registered as an immediate vfx rather than as a step, so it does not wait within
            // this sequence.
            BattleMgrBase.GetIns()
                .VfxMgr.RegisterImmediateVfx(new StopSideLogVfx(
                    m_ActCard, m_ActCard.SelfBattlePlayer.BattleView.GetSideLogControl(true)));
        }
    }
}
