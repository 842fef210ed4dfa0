/*
 * Mulligan phase for watching a network battle, where both sides' choices arrive from the network
 * rather than from local input. The constructor creates a WatchMulliganMgr, initializes the base
 * with it, and subscribes four handlers to OperateReceive events; Teardown detaches them. A
 * received deal goes to StartDeal. Each side's mulligan result stores that side's new hand indexes
 * in the manager and returns its change-card vfx. The end-mulligan event clears the registered
 * card list and completes the mulligan.
 */
using System.Collections.Generic;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;
using MulliganInfoControl = Wizard.Battle.Mulligan.MulliganInfoControl;

namespace Wizard.Battle.Phase
{
    public class WatchMulliganPhase : MulliganPhaseBase
    {
        WatchMulliganMgr _watchMulliganMgr;
        
        NetworkWatchBattleMgr _networkBattleMgr;
        
        public WatchMulliganPhase(NetworkWatchBattleMgr battleMgr) : base(battleMgr)
        {
            _networkBattleMgr = battleMgr;
            _watchMulliganMgr = new WatchMulliganMgr();
            Initialize(_watchMulliganMgr);
            // These handlers stay attached from construction until Teardown runs, so Teardown must
            // run before this phase is dropped.
            _networkBattleMgr.OperateReceive.OnEndMulligan += EndMulligan;
            _networkBattleMgr.OperateReceive.OnReceiveDeal += StartDeal;
            _networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan += ReceiveOpponentMulligan;
            _networkBattleMgr.OperateReceive.OnReceivePlayerMulligan += ReceivePlayerMulligan;
        }

        public override VfxBase Teardown()
        {
            // The base teardown vfx is created first and returned after the handlers are detached.
            var teardownVfx = base.Teardown();
            _networkBattleMgr.OperateReceive.OnEndMulligan -= EndMulligan;
            _networkBattleMgr.OperateReceive.OnReceiveDeal -= StartDeal;
            _networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan -= ReceiveOpponentMulligan;
            _networkBattleMgr.OperateReceive.OnReceivePlayerMulligan -= ReceivePlayerMulligan;
            
            return teardownVfx;
        }

        VfxBase EndMulligan()
        {
            var resultVfx = SequentialVfxPlayer.Create();
            // The registered card list is cleared before CompleteMulligan builds its vfx.
            _networkBattleMgr.ClearRegisterCardList();
            resultVfx.Register(_watchMulliganMgr.CompleteMulligan(_networkBattleMgr));
            return resultVfx;
        }
        
        protected override MulliganOperateControl CreateMulliganOperateControl()
        {
            // The control gets both the player's and the opponent's mulligan controls, since a
            // spectator sees both sides.
            return new WatchMulliganOperateControl(_mulliganMgr.PlayerMlgCtrl, _mulliganMgr.OpponentMlgCtrl);
        }

        protected override void ShowMulliganInfo()
        {
            // Shows the mulligan info panel in its Watch layout instead of the base behaviour.
            _mulliganMgr.GetMulliganInfo().Show(MulliganInfoControl.ViewType.Watch);
        }
        
        VfxBase ReceiveOpponentMulligan(List<int> mulliganAfterCardIndexes)
        {
            // The new indexes are stored first, so the manager holds them when the change-card vfx
            // is built.
            _watchMulliganMgr.SetOpponentHandCardIndexList(mulliganAfterCardIndexes);
            
            var resultVfx = SequentialVfxPlayer.Create();
            resultVfx.Register(_watchMulliganMgr.EnemyChangeCardVfx(_networkBattleMgr));
            return resultVfx;
        }

        VfxBase ReceivePlayerMulligan(List<int> mulliganAfterCardIndexes)
        {
            _watchMulliganMgr.SetPlayerHandCardIndexList(mulliganAfterCardIndexes);
            // Unlike the opponent's case, the manager's vfx is returned directly, without a
            // sequential wrapper.
            return _watchMulliganMgr.PlayerChangeCardVfx(_networkBattleMgr);
        }
    }
}
