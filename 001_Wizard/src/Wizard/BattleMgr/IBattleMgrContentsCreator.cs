/*
 * Supplies the battle manager's dependencies: a random seed, resource and VFX managers, recovery
 * and recording managers, and a phase creator bound to a given BattleMgrBase.
 */
using UnityEngine;
using Wizard;
using Wizard.Battle.Phase;
using Wizard.Battle.Player;
using Wizard.Battle.Recovery;
using Wizard.Battle.Resource;
using Wizard.Battle.Touch;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using Wizard.Title;

namespace Wizard.BattleMgr
{
    //==================================================
    // 戦闘画面のメインコードに対しての依存部分を
    // 吸収するためのインタフェース
    //==================================================
    public interface IBattleMgrContentsCreator
    {
        int RandomSeed { get; }
        IBattleResourceMgr CreateResourceMgr();
        VfxMgr CreateVfxMgr();

        IRecoveryManager RecoveryManager { get; }
        IRecoveryRecordManager RecoveryRecordManager { get; }

        /// <summary>
        /// Takes the battle manager as an argument, so the phase creator can only be built once
        /// that manager exists.
        /// </summary>
        IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr);
    }
}
