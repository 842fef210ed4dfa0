/*
 * Plays the enemy's side of a watched mulligan with the cards shown. It turns off the base class's
 * card hiding, animates the first draw into the keep zone, and runs swaps with both swap flags
 * false.
 */
using System.Collections.Generic;
using static Wizard.Data;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Object = System.Object;

namespace Wizard.Battle.Mulligan
{
    /// <summary>
    /// Enemy mulligan control for WatchMatching mode.
    /// Cards are not hidden in watch mode.
    /// </summary>
    public class WatchOpponentMulliganCtrl : NetworkOpponentMulliganCtrl
    {
        public WatchOpponentMulliganCtrl(
            BattlePlayerBase player,
            MulliganInfoControl mulliganInfo,
            bool isUseExchangeMark)
            : base(player, mulliganInfo, isUseExchangeMark)
        {
            // This is set after the base constructor runs, so it overrides whatever value the base
            // assigned.
            _isHideCard = false;
        }

        /// <summary>
        /// Anim of enemy's initial mulligan
        /// </summary>
        public override VfxBase StartMulliganVfx(SkillProcessor skillProcessor)
        {
            var seq = SequentialVfxPlayer.Create();

            // Anim of drawing card
            seq.Register(new EnemyMulliganDrawVfx(_firstDrawList, GetMulliganInfo()));
            seq.Register(WaitVfx.Create(0.8f));

            // Move to hand area.
            seq.Register(_mulliganView.SortFirstDrawsToKeepZone(_firstDrawList));

            for (var i = 0; i < _firstDrawList.Count; ++i)
            {
                // This loop runs when the method is called, before the returned sequence plays, so
                // the cards' normal templates are already active when the draw animation starts.
                _firstDrawList[i].BattleCardView.CardTemplate.CardNormalTemp.gameObject.SetActive(true);
            }

            return seq;
        }

        protected override VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList,
            IList<BattleCardBase> oldList)
        {
            // Unlike the player controller, which passes true, the first flag here is false.
            return _CardSwapAndMoveToStaticPositionVfx(newList, oldList, false, false);
        }
    }
}
