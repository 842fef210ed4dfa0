/*
 * Animates cards added to the deck: the cards are stacked in a pile, the spawn effect plays, the
 * last card is shown and turned into place, then the cards spread out, gather again and move into
 * the deck. During recovery the constructor registers nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard.Battle.View.Vfx
{
    public class AddTokenDeckVfx : SpreadOutVfx
    {
        protected const float CARD_UN_SORT_TIME = 0.2f;

        public AddTokenDeckVfx(List<BattleCardBase> drawList, VfxBase spawnEffectVfx, BattlePlayerBase selfBattlePlayer,
            VfxBase skillOrDestroyVfx, bool isVisible)
        {
            if (selfBattlePlayer.BattleMgr.IsRecovery)
            {
                return;
            }

            // drawList must be non-empty, since Last() throws on an empty list.
            var lastToken = drawList.Last();

            var sortSeqPlayer = SequentialVfxPlayer.Create();
            _isVisible = isVisible;
            sortSeqPlayer.Register(InstantVfx.Create(() =>
            {
                var cardNum = drawList.Count - 1;
                // Stacks the cards 5 units apart on z with the last card at -330; with three
                // cards, indexes 2, 1, 0 sit at z -330, -325, -320.
                for (var i = cardNum; i >= 0; i--)
                {
                    var battleCardBase = drawList[i];
                    battleCardBase.BattleCardView.GameObject.transform.localPosition =
                        new UnityEngine.Vector3(0f, -50f, -330f + ((cardNum - i) * 5f));
                    battleCardBase.BattleCardView.GameObject.transform.localRotation =
                        UnityEngine.Quaternion.Euler(-10f, GetRotationY, 1.5f);
                }
            }));
            sortSeqPlayer.Register(spawnEffectVfx);
            sortSeqPlayer.Register(InstantVfx.Create(() =>
            {
                // The last card starts turned to y -180 and rotates to the pile angle over
                // CARD_UN_SORT_TIME.
                lastToken.BattleCardView.GameObject.transform.localRotation =
                    UnityEngine.Quaternion.Euler(10f, -180f, 1.5f);
                lastToken.BattleCardView.GameObject.SetActive(true);
                iTween.RotateTo(lastToken.BattleCardView.GameObject, iTween.Hash(
                    "x", -10f, "y", GetRotationY, "time", CARD_UN_SORT_TIME, "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo));
            }));
            // Waits as long as the iTween rotation, which keeps running on its own after the step
            // above returns.
            sortSeqPlayer.Register(WaitVfx.Create(CARD_UN_SORT_TIME));
            Register(sortSeqPlayer);

            Register(CreateSpreadOutVfx(drawList));
            Register(CreateUnSpreadOutVfx(drawList));
            Register(selfBattlePlayer.MoveToDeck(drawList));
        }

        private VfxBase CreateUnSpreadOutVfx(List<BattleCardBase> drawList)
        {
            var result = SequentialVfxPlayer.Create();
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return result;
            }

            var unSpreadParallelVfx = ParallelVfxPlayer.Create();
            for (var i = 0; i < drawList.Count; i++)
            {
                // Copies i for the closure: a for-loop variable is shared by all iterations, so
                // without the copy every callback would read drawList.Count.
                var index = i;
                unSpreadParallelVfx.Register(InstantVfx.Create(() =>
                {
                    // Every card moves to the same sort position, so the cards gather together.
                    iTween.MoveTo(drawList[index].BattleCardView.GameObject, iTween.Hash(
                        "position", GetSortPosition(drawList, 0, 1), "time", CARD_UN_SORT_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInOutQuad));
                }));
            }

            // A single card has nothing to gather, so the result stays empty.
            if (drawList.Count > 1)
            {
                result.Register(unSpreadParallelVfx);
            }

            return result;
        }
    }
}
