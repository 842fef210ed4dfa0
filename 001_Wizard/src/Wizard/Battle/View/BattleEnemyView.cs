/*
 * Drives the enemy side of the battle view: it names the enemy's scene objects, builds
 * enemy-specific hand, in-play, play-queue and attack-select parts through the base factory
 * overrides, and assembles VFX sequences for recovery, attacks and hand selection. Most visual
 * steps are wrapped in InstantVfx delegates, so they run when the returned player is played rather
 * than when the method returns. IsSelecting is cleared by Setup, RegisterPlayCard and
 * DisableSettingFlag, set by UpdateHandsSelectState, and read by SetTouchable. A small helper
 * class lazily creates one shared dummy GameObject.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    public class VirtualCardDummyGameObject
    {
        /// <summary>
        /// Shared by every caller and created on the first GetInstance call; because Unity treats a
        /// destroyed GameObject as equal to null, a destroyed instance is replaced on the next
        /// call.
        /// </summary>
        static GameObject m_instance;

        public VirtualCardDummyGameObject()
        {
        }

        public static GameObject GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("DummyCardObject");
            }
            return m_instance;
        }
    }

    public class BattleEnemyView : BattlePlayerViewBase
    {
        /// <summary>
        /// Raised with the acting card just before the base class builds the choice or selection
        /// VFX.
        /// </summary>
        public event System.Action<BattleCardBase> OnSelect;

        public BattleEnemyView(BattleEnemy battlePlayer) : base(battlePlayer)
        {
        }

        protected override string HandDeckObjectName
        {
            get { return "EHandDeck"; }
        }

        protected override string InPlayCardObjectName
        {
            get { return "EFieldCard"; }
        }

        protected override string CemeteryObjectName
        {
            get { return "EnemyCemetery"; }
        }

        protected override string BanishObjectName
        {
            get { return "EnemyBanish"; }
        }

        public override void Setup(GameObject statusPanel, GameObject uiContainer, GameObject btlContainer, GameObject battle3DContainer)
        {
            base.Setup(statusPanel, uiContainer, btlContainer, battle3DContainer);
            // Set after base setup so this fixed local offset overrides whatever position the base
            // left.
            CommonPanel.transform.localPosition = new Vector3(-140, 160, 0);
            IsSelecting = false;
        }

        public override VfxBase StartShowChoice(BattleCardBase actCard, SkillBase choiceSkill, List<BattleCardBase> choiceCards, bool isEvol)
        {
            OnSelect.Call(actCard);
            return base.StartShowChoice(actCard, choiceSkill, choiceCards, isEvol);
        }

        public override VfxBase StartShowSelect(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol)
        {
            OnSelect.Call(actCard);
            return base.StartShowSelect(actCard, skill, selectableCards, isEvol);
        }

        public override void RegisterPlayCard(BattleCardBase actCard)
        {
            // Only hides the card from the enemy hand view and ends selection.
            HandView.HideCardFromView(actCard.BattleCardView);
            IsSelecting = false;
        }

        public override void DisableSettingFlag()
        {
            IsSelecting = false;
        }

        public override SideLogControl GetSideLogControl(bool isSkillTargetSelect)
        {
            // In admin watch, skill target selection goes to its own side log control; every other
            // case uses the normal enemy one.
            if (isSkillTargetSelect && GameMgr.GetIns().IsAdminWatch)
            {
                return BattleMgr.ESelectSkillSideLogControl;
            }
            return BattleMgr.ESideLogControl;
        }

        public override VfxBase RecoveryInHandCards()
        {
            // Runs in three stages in order: first every hand card's resources load in parallel,
            // then every card view is reattached to the hand in parallel, then the hand shuffle
            // plays.
            ParallelVfxPlayer parallelVfxPlayer = ParallelVfxPlayer.Create();
            ParallelVfxPlayer parallelVfxPlayer2 = ParallelVfxPlayer.Create();
            foreach (BattleCardBase card in _battlePlayer.HandCardList)
            {
                BattleCardView cardView = card.BattleCardView;
                // Activated at once, before any of the returned VFX runs.
                cardView.GameObject.SetActive(true);
                parallelVfxPlayer.Register(card.LoadResource());
                SequentialVfxPlayer vfx = SequentialVfxPlayer.Create();
                // Deferred so the layer change and hand attachment happen only after the loading
                // stage finishes; cardView is declared inside the loop, so each delegate captures
                // its own card.
                vfx.Register(InstantVfx.Create(delegate
                {
                    MotionUtils.SetLayerAll(cardView.GameObject, 10);
                    HandView.AddCardToView(cardView, 0.01f);
                    _battlePlayer.HandControl.AttachCardView(cardView);
                }));
                parallelVfxPlayer2.Register(vfx);
            }
            VfxBase value = HandView.ShuffleHand();
            return SequentialVfxPlayer.Create(parallelVfxPlayer, parallelVfxPlayer2, value);
        }

        public override VfxBase RecoveryTurnStart()
        {
            VfxBase vfxBase = base.RecoveryTurnStart();
            // After the base turn-start recovery, hides the player's turn-end button and resumes
            // the enemy AI with isFirstStep false.
            InstantVfx item = InstantVfx.Create(delegate
            {
                base.BattleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.HideBtn();
                base.BattleMgr.EnemyAI.ExecuteEnemyAI(isFirstStep: false);
            });
            return SequentialVfxPlayer.Create(vfxBase, item);
        }

        public override VfxBase PrepareCardsForAttackSequenceVfx(BattleCardView attackInitiator, BattleCardView attackTarget)
        {
            // Both cards start lifting together; the following 0.1 second wait equals the tween
            // time, so the next VFX starts once they reach the top.
            InstantVfx item = InstantVfx.Create(delegate
            {
                FloatCardUpwardsDuringAttack(attackInitiator, 0.1f);
                // The target is lifted only when the attack control says it can be moved.
                if (AttackSelectControl.IsCardTranslatable(attackTarget))
                {
                    FloatCardUpwardsDuringAttack(attackTarget, 0.1f);
                }
            });
            return SequentialVfxPlayer.Create(item, WaitVfx.Create(0.1f));
        }

        private void FloatCardUpwardsDuringAttack(BattleCardView cardInvolvedInAttack, float timeToReachTopPosition)
        {
            // During recovery no tween runs and the cards stay where they are.
            if (!BattleMgr.IsRecovery)
            {
                // Moves the card's wrapper object to local z of -100 over the given time with
                // exponential ease-out.
                iTween.MoveTo(cardInvolvedInAttack.CardWrapObject, iTween.Hash(
                    "z", -100f,
                    "time", timeToReachTopPosition,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                ));
            }
        }

        public override VfxBase UpdateHandsSelectState(bool isSelecting)
        {
            // Deferred: the flag and each hand card's arrow flag change only when this VFX plays;
            // arrows are un-forced before movability is recomputed.
            return InstantVfx.Create(delegate
            {
                IsSelecting = isSelecting;
                foreach (BattleCardBase handCard in _battlePlayer.HandCardList)
                {
                    handCard.BattleCardView.areArrowsForcedOff = false;
                    handCard.BattleCardView.UpdateMovability();
                }
            });
        }

        public override bool IsTouchable()
        {
            // The enemy hand can be touched only while an admin is watching.
            return GameMgr.GetIns().IsAdminWatch;
        }

        public override void SetTouchable(bool enable)
        {
            // Only in admin watch and outside a selection are hand cards marked unplayable;
            // otherwise nothing changes.
            if (GameMgr.GetIns().IsAdminWatch && !IsSelecting)
            {
                _battlePlayer.UpdateHandCardsPlayability(enable: false);
            }
        }

        public override void ClearPlayQueue()
        {
            PlayQueueView.ForceClearPlayQueue();
        }

        public override void ShowCommonPanel()
        {
            CommonPanel.SetActive(value: true);
        }

        protected override AttackSelectControl CreateAttackSelectControl()
        {
            return new EnemyAttackSelectControl();
        }

        protected override HandViewBase CreateHandView(GameObject gameObject)
        {
            return new EnemyHandView(gameObject, _battlePlayer.BattleCamera);
        }

        protected override PlayQueueViewBase CreatePlayQueueView()
        {
            return new EnemyPlayQueueView(_battlePlayer.BattleCamera);
        }

        protected override InPlayViewBase CreateInPlayView(GameObject gameObject)
        {
            return new EnemyInplayView(gameObject);
        }

        public override VfxBase HideCardAttackEffects(IList<BattleCardBase> _targetCards)
        {
            ParallelVfxPlayer parallelVfxPlayer = ParallelVfxPlayer.Create();
            // Reads the enemy's cards from the BattleMgrBase singleton rather than from
            // _battlePlayer.
            List<BattleCardBase> classAndInPlayCardList = BattleMgrBase.GetIns().BattleEnemy.ClassAndInPlayCardList;
            for (int i = 0; i < classAndInPlayCardList.Count; i++)
            {
                // Copied to a local each iteration so each delegate hides the frame of its own
                // card; an empty list yields an empty parallel player.
                BattleCardBase inPlayCard = classAndInPlayCardList[i];

                // Only attackable cards that are not among the targets lose their frame effect.
                if (inPlayCard.Attackable && !_targetCards.Contains(inPlayCard))
                {
                    parallelVfxPlayer.Register(InstantVfx.Create(delegate
                    {
                        inPlayCard.BattleCardView._inPlayFrameEffect.HideFrameEffect();
                    }));
                }
            }

            return parallelVfxPlayer;
        }
    }
}
