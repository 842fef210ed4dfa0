/*
 * Opening phase for a battle resumed before the mulligan. The constructor restores the
 * pre-mulligan state immediately. Setup returns a sequence that starts music, plays the recovery
 * opening effect, replays the mulligan, re-enables touch, and switches to the mulligan phase from
 * the current phase creator. Teardown commits the single-battle record file before returning the
 * base teardown effect.
 */
using Wizard.Battle.Recovery;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// マリガン前の復帰時フェーズ
    /// </summary>
    public class RecoveryBeforeMulliganPhase : OpeningPhase
    {
        /// <summary>
        /// 復帰データ全般管理
        /// </summary>
        private readonly IRecoveryManager _recoveryManager;

        public RecoveryBeforeMulliganPhase(IRecoveryManager recoveryManager, BattleMgrBase battleMgr) : base(battleMgr)
        {
            _recoveryManager = recoveryManager;
            // Runs at construction, before Setup, so the state is restored as soon as the creator
            // builds this phase.
            recoveryManager.RecoveryBeforeMulligan();
        }

        /// <summary>
        /// フェーズ開始時に行う演出
        /// </summary>
        /// <returns>フェーズ開始時の演出Vfx</returns>
        public override VfxBase Setup()
        {
            // All arguments are evaluated when Setup runs, so RecoveryMulligan and ChangePhase are
            // called immediately; only the effects they return wait their turn in the sequence.
            return SequentialVfxPlayer.Create(
                    InstantVfx.Create(() => { _battleMgr.BackGround.PlayBgm(); }),

                    //オープニング演出
                    new RecoveryOpeningBeforeMulliganVfx(_battleMgr.BackGround),
                    _recoveryManager.RecoveryMulligan(_battleMgr.BattlePlayer, _battleMgr.BattleEnemy),

                    //バトルロード時に封じていた画面のタッチ判定を有効化する
                    new BattleLoadingEndVfx(_battleMgr),

                    _battleMgr.ChangePhase(_battleMgr.PhaseCreator.CreateMulliganPhase())
            );
        }

        /// <summary>
        /// フェーズ終了時に行う演出
        /// </summary>
        /// <returns>フェーズ終了時の演出Vfx</returns>
        public override VfxBase Teardown()
        {
            if (_recoveryManager is SingleBattleRecoveryManager)
            {
                ((SingleBattleRecoveryManager)_recoveryManager).CreateRecoveryFileFromTempFile();
                //棋譜保存(シングルバトル限定 次のフェーズで消える)
                var battleManager = (SingleBattleMgr)SingleBattleMgr.GetIns();
                var record =
                    (SingleBattleRecoveryRecordManager)battleManager.ContentsCreator.RecoveryRecordManager;
                //棋譜保存がうまく行ったので仮ファイル消す
                record.ClearRecoderTempFilePath();
            }

            // The record file is committed first, then the base OpeningPhase teardown effect is
            // returned as is.
            return base.Teardown();
        }
    }
}
