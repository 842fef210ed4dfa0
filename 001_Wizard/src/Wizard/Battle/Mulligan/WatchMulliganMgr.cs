/*
 * Runs the mulligan phase of a watched match, driving a player-side and an enemy-side controller
 * that InitMulligan creates. Each side's change-card method reads that side's abandon list and
 * records the mulligan. It then builds a sequence that moves each abandoned card with a sound,
 * waits one second and plays the submit animation. CompleteMulligan chains the base completion
 * into the battle start and switches the match status to Play, and the timeout hooks do nothing
 * here.
 */
using System.Collections.Generic;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using static Wizard.Data;

namespace Wizard.Battle.Mulligan
{
    /// <summary>
    /// Mulligan manager for WatchMatching mode.
    /// Handles both self and enemy mulligan while watching.
    /// </summary>
    public class WatchMulliganMgr : MulliganMgrBase
    {
        protected readonly NetworkBattleSender _networkBattleSender;

        public WatchMulliganMgr()
        {
        }

        /// <summary>
        /// Initializes mulligan for watch battle.
        /// Uses WatchPlayerMulliganCtrl for self and WatchOpponentMulliganCtrl for enemy.
        /// </summary>
        public override VfxBase InitMulligan(MulliganInfoControl mulliganInfo, BattlePlayerView view)
        {
            // Both sides are taken from the shared BattleMgrBase instance, and the enemy
            // controller is built with the exchange mark turned on.
            PlayerMlgCtrl = new WatchPlayerMulliganCtrl(
                BattleMgrBase.GetIns().BattlePlayer,
                mulliganInfo,
                view);

            _opponentMulliganControl = new WatchOpponentMulliganCtrl(
                BattleMgrBase.GetIns().BattleEnemy,
                mulliganInfo,
                true);

            // Creating the controllers plays nothing, so an empty vfx is returned.
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Submits mulligan.
        /// </summary>
        public override VfxBase Submit(BattleMgrBase btlMgrIns)
        {
            var seq = SequentialVfxPlayer.Create();
            seq.Register(base.Submit(btlMgrIns));
            return seq;
        }

        /// <summary>
        /// Completes mulligan and starts battle.
        /// Sets match status to Play for watch mode.
        /// </summary>
        public override VfxBase CompleteMulligan(BattleMgrBase battleMgr)
        {
            var vfx = base.CompleteMulligan(battleMgr);

            // Reset detail card (mulligan card may have remained displayed)
            battleMgr.TouchControl.ResetDetail();
            var seq = SequentialVfxPlayer.Create();
            seq.Register(vfx);
            // StartBattle() runs here while the sequence is being built, but the vfx it returns
            // plays only after the base completion vfx.
            seq.Register(battleMgr.StartBattle());

            // This status change happens as soon as CompleteMulligan is called, not when the
            // returned sequence finishes playing.
            ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Play);

            return seq;
        }

        /// <summary>
        /// Animation at the time of player mulligan.
        /// </summary>
        public override VfxBase PlayerChangeCardVfx(BattleMgrBase btlMgrIns)
        {
            List<BattleCardBase> abandonList = null;
            List<int> abandonListIndex = null;
            // Both lists are filled through ref, and abandonListIndex[i] is the index used to move
            // abandonList[i], so the two lists are read in step.
            PlayerMlgCtrl.GetAbandonCardList(btlMgrIns, ref abandonList, ref abandonListIndex);

            // The player side is recorded with an empty index array, while the enemy side passes
            // its after-mulligan index list.
            btlMgrIns.BattlePlayer.CallRecordingMulligan(abandonList, new int[0]);

            var seq = SequentialVfxPlayer.Create();

            // If nothing is abandoned the loop is skipped, but the one-second wait and the submit
            // animation still play.
            for (var i = 0; i < abandonList.Count; i++)
            {
                seq.Register(MovePlayerCardToAbandon(abandonList[i], abandonListIndex[i]));

                // Wrapping the sound in an InstantVfx makes it play when the sequence reaches it,
                // right after that card's move, rather than while the sequence is being built.
                seq.Register(InstantVfx.Create(() =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1);
                }));
            }

            seq.Register(WaitVfx.Create(1f));

            seq.Register(PlayerMlgCtrl.SubmitMulliganVfx(abandonList));

            return seq;
        }

        public override VfxBase EnemyChangeCardVfx(BattleMgrBase btlMgrIns)
        {
            List<BattleCardBase> abandonList = null;
            List<int> abandonListIndex = null;
            _opponentMulliganControl.GetAbandonCardList(btlMgrIns, ref abandonList, ref abandonListIndex);

            // This runs immediately, before the recording call below reads
            // GetMulliganAfterCardIndexList().
            _opponentMulliganControl.DrawFirstMulliganCard();

            btlMgrIns.BattleEnemy.CallRecordingMulligan(
                abandonList,
                _opponentMulliganControl.GetMulliganAfterCardIndexList());

            var seq = SequentialVfxPlayer.Create();

            for (var i = 0; i < abandonList.Count; i++)
            {
                seq.Register(MoveOpponentCardToAbandon(abandonList[i], abandonListIndex[i]));

                seq.Register(InstantVfx.Create(() =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1);
                }));
            }

            seq.Register(WaitVfx.Create(1f));

            seq.Register(_opponentMulliganControl.SubmitMulliganVfx(abandonList));

            return seq;
        }

        /// <summary>
        /// Sets hand card index list (before mulligan submit).
        /// </summary>
        public void SetPlayerHandCardIndexList(List<int> list)
        {
            PlayerMlgCtrl.SetMulliganAfterCardIndexList(list);
        }

        /// <summary>
        /// Sets opponent hand card index.
        /// </summary>
        public void SetOpponentHandCardIndexList(List<int> list)
        {
            // The list set here is what EnemyChangeCardVfx later passes to CallRecordingMulligan.
            _opponentMulliganControl.SetMulliganAfterCardIndexList(list);
        }

        /// <summary>
        /// The last argument picks the target: false moves the card to its keep position, and true,
        /// in the Abandon variants, moves it to its abandon position.
        /// </summary>
        public VfxBase MovePlayerCardToKeep(BattleCardBase card, int index)
        {
            return PlayerMlgCtrl.MoveCardToStaticPosition(card, index, false);
        }

        public VfxBase MovePlayerCardToAbandon(BattleCardBase card, int index)
        {
            return PlayerMlgCtrl.MoveCardToStaticPosition(card, index, true);
        }

        public VfxBase MoveOpponentCardToKeep(BattleCardBase card, int index)
        {
            return _opponentMulliganControl.MoveCardToStaticPosition(card, index, false);
        }

        public VfxBase MoveOpponentCardToAbandon(BattleCardBase card, int index)
        {
            return _opponentMulliganControl.MoveCardToStaticPosition(card, index, true);
        }

        /// <summary>
        /// Left empty, so no mulligan timeout is started while watching.
        /// </summary>
        protected override void StartTimeout()
        {
        }

        /// <summary>
        /// Left empty to match StartTimeout, so there is no timer to stop.
        /// </summary>
        protected override void StopTimeout()
        {
        }
    }
}
