/*
 * Result phase for watch mode that adds one step to the base result: any turn countdown that is
 * still running gets ended. The base setup effect and this stop run in parallel, so the timer
 * stops as the result starts rather than after its effect.
 */
using Wizard.Battle.Network;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// 対戦観戦モードのリザルトフェーズ
    /// </summary>
    public class WatchResultPhase : ResultPhase
    {
        /// <summary>
        /// 対戦観戦モードのバトルマネージャー
        /// </summary>
        private NetworkWatchBattleMgr _networkBattleMgr;

        /// <summary>
        /// WatchResultPhaseクラスのコンストラクタ
        /// </summary>
        /// <param name="battleMgr"></param>

        public WatchResultPhase(NetworkWatchBattleMgr battleMgr, bool winnerIsPlayer) : base(battleMgr, winnerIsPlayer)
        {
            _networkBattleMgr = battleMgr;
        }

        /// <summary>
        /// フェーズ開始時に行う演出
        /// </summary>
        /// <returns>フェーズ開始時の演出Vfx</returns>
        public override VfxBase Setup()
        {
            VfxBase setupVfx = base.Setup();

            //カウントダウンが残っていたら終わらせる
            return ParallelVfxPlayer.Create(
                    setupVfx,
                    InstantVfx.Create(() =>
                    {
                        TurnEndTimeController timeController = _networkBattleMgr.turnEndTimeController;
                        // The controller may be absent, so it is null-checked before asking
                        // whether a countdown is running; with no countdown running, nothing is
                        // done.
                        if (timeController != null && timeController.IsCountdownRunning())
                        {
                            timeController.EndCountDown();
                        }
                    })
            );
        }
    }
}
