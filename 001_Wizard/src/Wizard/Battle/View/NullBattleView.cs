/*
 * Player battle view whose members do nothing: it builds null hand, in-play and play-queue views,
 * returns null for every parent object name, returns the shared NullVfx wherever a vfx is
 * expected, and leaves the other overrides empty. The one real value it hands out is the side log
 * control from BattleMgr.
 */
using UnityEngine;

namespace Wizard.Battle.View
{
    public class NullBattleView : BattlePlayerViewBase
    {
        /// <summary>
        /// The base receives null as its argument.
        /// </summary>
        public NullBattleView()
            : base(null)
        {
            // Sets the sub-views directly in the constructor, so they exist without Setup being
            // called, since Setup is empty.
            HandView = CreateHandView(null);
            // Built directly rather than through CreateInPlayView, which returns the same type.
            InPlayView = new NullInPlayView();
            PlayQueueView = CreatePlayQueueView();
        }

        /// <summary>
        /// オブジェクトの親になる手札のオブジェクト名
        /// </summary>
        protected override string HandDeckObjectName { get { return null; } }

        /// <summary>
        /// オブジェクトの親になるフィールドカードのオブジェクト名
        /// </summary>
        protected override string InPlayCardObjectName { get { return null; } }

        /// <summary>
        /// オブジェクトの親になる破棄領域のオブジェクト名
        /// </summary>
        protected override string CemeteryObjectName { get { return null; } }

        /// <summary>
        /// オブジェクトの親になる追放領域のオブジェクト名
        /// </summary>
        protected override string BanishObjectName { get { return null; } }

        public override void Setup(GameObject statusPanel, GameObject uiContainer, GameObject btlContainer, GameObject battle3DContainer)
        {
        }

        public override Vfx.VfxBase StartShowSelect(BattleCardBase actCard, SkillBase skill, System.Collections.Generic.IEnumerable<BattleCardBase> cards, bool isEvol)
        {
            // The shared NullVfx lets callers put this result into vfx sequences without special
            // cases.
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase StartShowChoice(BattleCardBase actCard, SkillBase skill, System.Collections.Generic.List<BattleCardBase> cards, bool isEvol)
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase Recovery(bool doseFirst)
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase RecoveryInHandCards()
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase RecoveryBattleUI()
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase RecoveryMulligan()
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase RecoveryTurnStart()
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase UpdateHandsSelectState(bool isSelecting)
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override void ClearPlayQueue()
        {
        }

        public override void ShowCommonPanel()
        {
        }

        public override void HideCommonPanel()
        {
        }

        public override void RegisterPlayCard(BattleCardBase actCard)
        {
        }

        public override void ShowChoiceSelectUI(BattleCardBase actCard, System.Collections.Generic.IList<BattleCardBase> choiceCards, SkillBase skill, bool isEvolve)
        {
        }

        public override void DisableSettingFlag()
        {
        }

        public override SideLogControl GetSideLogControl(bool isSkillTargetSelect)
        {
            // Returns BattleMgr.PSideLogControl whatever isSkillTargetSelect is.
            return BattleMgr.PSideLogControl;
        }

        public override void SetTouchable(bool enable)
        {
        }

        public override void CancelPlayCard(BattleCardBase actCard, bool isPlay)
        {
        }

        public override Vfx.VfxBase PrepareCardsForAttackSequenceVfx(BattleCardView attackInitiator, BattleCardView attackTarget)
        {
            return Vfx.NullVfx.GetInstance();
        }

        protected override HandViewBase CreateHandView(GameObject gameObject)
        {
            return new NullHandView();
        }

        protected override InPlayViewBase CreateInPlayView(GameObject gameObject)
        {
            return new NullInPlayView();
        }

        protected override PlayQueueViewBase CreatePlayQueueView()
        {
            // The play-queue view is given null, matching the null base argument.
            return new NullPlayQueueView(null);
        }

        public override Vfx.VfxBase HideCardAttackEffects(System.Collections.Generic.IList<BattleCardBase> _targetCards)
        {
            return Vfx.NullVfx.GetInstance();
        }
    }
}
