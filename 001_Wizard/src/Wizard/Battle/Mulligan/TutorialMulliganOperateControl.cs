/*
 * Extends the mulligan drag control for tutorial battles. On each drag move it checks whether the
 * card is over the abandon zone, and it notifies the tutorial manager on enter or exit only when
 * that state flips. Putting the card down clears the state. Dragging is further limited to cards
 * that the tutorial's current step allows.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard.Battle.Mulligan
{
    /// <summary>
    /// 教程中的留牌操作控制器
    /// </summary>
    public class TutorialMulliganOperateControl : MulliganOperateControl
    {
        private event Action OnEnterMulliganAbandonZone;
        private event Action OnExitMulliganAbandonZone;

        /// <summary>
        /// True while the dragged card is over the abandon zone, so enter and exit fire once per
        /// crossing instead of on every move.
        /// </summary>
        private bool _isCardTouchingAbandonZone;

        private readonly Tutorial.TutorialBattleMgrBase _tutorialBattleMgrBase;

        public TutorialMulliganOperateControl(PlayerMulliganCtrl mulliganCtrl, Tutorial.TutorialBattleMgrBase tutorialBattleMgrBase)
            : base(mulliganCtrl)
        {
            _tutorialBattleMgrBase = tutorialBattleMgrBase;

            // The event handlers come straight from the tutorial manager, so the tutorial sees
            // every zone crossing.
            this.OnEnterMulliganAbandonZone += tutorialBattleMgrBase.OnEnterMulliganAbandonZone;
            this.OnExitMulliganAbandonZone += tutorialBattleMgrBase.OnExitMulliganAbandonZone;

            // 监听拖拽
            _mulliganView.OnMulliganDragSuccess += tutorialBattleMgrBase.OnMulliganDragSuccess;
        }

        protected override void MoveMulliganCard(Vector3 mousePosition)
        {
            base.MoveMulliganCard(mousePosition);

            if (IsTouchingAbandonZone(mousePosition, false))
            {
                if (!_isCardTouchingAbandonZone)
                {
                    _isCardTouchingAbandonZone = true;
                    OnEnterMulliganAbandonZone.Call();
                }
            }
            else if(_isCardTouchingAbandonZone)
            {
                _isCardTouchingAbandonZone = false;
                OnExitMulliganAbandonZone.Call();
            }
        }

        protected override View.Vfx.VfxBase PutDownCard()
        {
            // Reset here so the next drag starts outside the zone; no exit notification is raised
            // on drop.
            _isCardTouchingAbandonZone = false;
            return base.PutDownCard();
        }

        protected override bool IsCardDraggable(BattleCardBase hitCard)
        {
            // Both the base rule and the tutorial's MULLIGAN_DRAG step must permit the card.
            return base.IsCardDraggable(hitCard)
                && _tutorialBattleMgrBase.IsCardSelectableDuringCurrentAction(hitCard, Tutorial.TutorialAction.ActionType.MULLIGAN_DRAG);
        }
    }
}
