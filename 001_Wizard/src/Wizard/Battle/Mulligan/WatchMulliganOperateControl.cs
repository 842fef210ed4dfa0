/*
 * Restricts mulligan controls for a watched battle. Cards cannot be moved, changing a card's side
 * plays no effect, and the drag setup step does nothing.
 */
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
    public class WatchMulliganOperateControl : MulliganOperateControl
    {
        private List<BattleCardBase> _opponentFirstDrawCard;

        public WatchMulliganOperateControl(PlayerMulliganCtrl playerMulliganCtrl, OpponentMulliganCtrl opponentMulliganCtrl) : base(playerMulliganCtrl)
        {
            _opponentFirstDrawCard = opponentMulliganCtrl.GetFirstDrawList();
        }

        protected override bool IsCardDraggable(BattleCardBase hitCard)
        {
            // Admin viewers may drag the opponent's opening draw as well as the player's; other
            // viewers only the player's.
            if (GameMgr.GetIns().IsAdmin)
            {
                return PlayerFirstDrawCards.Contains(hitCard) || _opponentFirstDrawCard.Contains(hitCard);
            }
            else
            {
                return PlayerFirstDrawCards.Contains(hitCard);
            }
        }

        protected override bool CanMoveCard()
        {
            return false;
        }

        protected override VfxBase ChangeCardSide()
        {
            return NullVfx.GetInstance();
        }

        protected override void SetCardDragable()
        {
        }
    }
}
