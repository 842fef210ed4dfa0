/*
 * Plays the player's side of a watched mulligan. StartMulliganVfx draws the first cards, animates
 * them and sorts them into the keep zone as one sequence. _MulliganSwap passes card swaps to the
 * shared base routine with the first flag set to true.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using static Wizard.Data;

namespace Wizard.Battle.Mulligan
{
    /// <summary>
    /// Player mulligan control for WatchMatching mode.
    /// </summary>
    public class WatchPlayerMulliganCtrl : NetworkPlayerMulliganCtrl
    {
        public WatchPlayerMulliganCtrl(
            BattlePlayerBase player,
            MulliganInfoControl mulliganInfo,
            BattlePlayerView view)
            : base(player, mulliganInfo, view)
        {
        }

        /// <summary>
        /// Anim of initial mulligan.
        /// </summary>
        public override VfxBase StartMulliganVfx(SkillProcessor skillProcessor)
        {
            var seq = SequentialVfxPlayer.Create();

            // The draw is requested now, and its vfx is registered first so the draw animation
            // below plays after it.
            var drawVfx = DrawFirstMulliganCard();
            seq.Register(drawVfx);

            seq.Register(new PlayerMulliganDrawVfx(_firstDrawList, GetMulliganInfo()));

            seq.Register(_playerMulliganView.SortFirstDrawsToKeepZone(_firstDrawList));

            // Clearing the on-draw state and setting _isSetOnCard are deferred to an InstantVfx,
            // so they happen only after the sort animation has played, not when this method
            // returns.
            seq.Register(InstantVfx.Create(() =>
            {
                for (var i = 0; i < _firstDrawList.Count; i++)
                {
                    _firstDrawList[i].SetOnDraw(false);
                }

                _isSetOnCard = true;
            }));

            return seq;
        }

        protected override VfxBase _MulliganSwap(System.Collections.Generic.IDictionary<int, BattleCardBase> newList,
                                                 System.Collections.Generic.IList<BattleCardBase> oldList)
        {
            return _CardSwapAndMoveToStaticPositionVfx(newList, oldList, true, false);
        }
    }
}
