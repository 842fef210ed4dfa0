/*
 * Implements IMulliganMgr with no mulligan behaviour: every step returns the shared NullVfx
 * instance, and the controller and info getters return null. Callers can therefore run the usual
 * mulligan call sequence without branching when no mulligan phase applies.
 */
using System;
using System.Collections.Generic;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
    public class NullMulliganMgr : IMulliganMgr
    {
        /// <summary>
        /// The callback can be assigned, but nothing in this class ever invokes it.
        /// </summary>
        public Action OnSubmit { get; set; }
        public PlayerMulliganCtrl PlayerMlgCtrl { get { return null; } }
        public OpponentMulliganCtrl OpponentMlgCtrl { get { return null; } }
        public VfxBase StartDeal(List<int> playerDealIdxList, List<int> oppoDealIdxList, SkillProcessor skillProcessor) { return NullVfx.GetInstance(); }
        public VfxBase InitMulligan(MulliganInfoControl mulliganInfo, BattlePlayerView view) { return NullVfx.GetInstance(); }
        public VfxBase Submit(BattleMgrBase m_BtlMgrIns) { return NullVfx.GetInstance(); }
        public VfxBase EnemyChangeCardVfx(BattleMgrBase btlMgrIns) { return NullVfx.GetInstance(); }
        public VfxBase CompleteMulligan(BattleMgrBase m_BtlMgrIns) { return NullVfx.GetInstance(); }
        public VfxBase MulliganStartDraw(bool firstAttack, SkillProcessor skillProcessor) { return NullVfx.GetInstance(); }
        public VfxBase RecoverMulligan(bool didPlayerSubmitMulligan, BattleMgrBase battleMgr) { return NullVfx.GetInstance(); }

        public MulliganInfoControl GetMulliganInfo() { return null; }
    }
}
