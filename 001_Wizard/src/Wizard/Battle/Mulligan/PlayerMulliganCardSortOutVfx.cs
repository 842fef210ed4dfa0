/*
 * Builds the sequence that places the player's opening hand in the keep zone during the mulligan.
 * First, each card's view object is reparented under the keep zone and set to layer 10. Then all
 * cards move together into their mulligan slots, and a hand-move sound plays unless the battle is
 * recovering. Both steps are registered in order on this sequential player, so every card is
 * reparented before any card starts moving.
 */
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
    public class PlayerMulliganCardSortOutVfx : SequentialVfxPlayer
    {
        public PlayerMulliganCardSortOutVfx(
            UnityEngine.GameObject keepZone
            , IList<BattleCardBase> firstDraws
            , MulliganInfoControl mulliganUI)
        {
            // The reparent step is registered first, so the cards already sit under the keep zone
            // when the move step begins.
            Register(ShiftParentVfx(keepZone, firstDraws));
            Register(SortOutCardVfx(keepZone, firstDraws, mulliganUI));
        }

        /// <summary>
        /// 親を変える
        /// </summary>
        private VfxBase ShiftParentVfx(
            UnityEngine.GameObject keepZone
            , IList<BattleCardBase> firstDraws)
        {
            var vfxSet = Create();

            // The count is taken when the vfx is built, not when it plays, so cards added to the
            // list afterwards are not reparented.
            var cardCount = firstDraws.Count;
            vfxSet.Register(
                InstantVfx.Create(
                    delegate
                    {
                        for (var i = 0; i < cardCount; ++i)
                        {
                            var card = firstDraws[i];
                            var cardView = card.BattleCardView.GameObject;
                            cardView.SetActive(false);
                            cardView.transform.parent = keepZone.transform;
                            MotionUtils.SetLayerAll(cardView, 10);
                            cardView.SetActive(true);
                        }
                    }));

            return vfxSet;
        }

        private VfxBase SortOutCardVfx(
            UnityEngine.GameObject keepZone
            , IList<BattleCardBase> firstDraws
            , MulliganInfoControl mulliganUI)
        {
            LocalLog.AccumulateLastTraceLog("SortOutCardVfx");
            var vfxSet = ParallelVfxPlayer.Create();

            var cardCount = firstDraws.Count;
            for (var i = 0; i < cardCount; ++i)
            {
                // Each card gets its list index as its slot, so the third card in the list goes to
                // slot 2, and all moves go on one parallel player so they run together.
                vfxSet.Register(MulliganViewBase.MoveCardToMulliganZone(firstDraws[i], keepZone, i, mulliganUI, false));
            }

            // リカバリ時はSE演出は無い
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return vfxSet;
            }

            // 効果音
            vfxSet.Register(
                InstantVfx.Create(
                    delegate
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_HAND_MOVE_RIGHT);
                    }));

            return vfxSet;
        }
    }
}
