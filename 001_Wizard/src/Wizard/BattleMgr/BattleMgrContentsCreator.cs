/*
 * Implementations of IBattleMgrContentsCreator, each supplying one kind of battle with its random
 * seed, recovery and record managers, resource and VFX managers, and phase creator. Standard and
 * tutorial battles draw a local seed and use a NullRecoveryManager. Network battles read the seed
 * from network user data and pick the phase creator by watch mode. The recovery variants take the
 * seed from recovered data and hook the resource and VFX managers they create to recovery events.
 * Their phase creator resumes at the main phase or at the mulligan, depending on whether the
 * mulligan had already finished.
 */
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.BattleMgr
{
    /// <summary>
    /// 通常のバトル用のバトルマネージャコンテンツ生成インスタンス
    /// </summary>
    public class StandardBattleMgrContentsCreator : IBattleMgrContentsCreator
    {
        public StandardBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager)
        {
            // The seed is drawn once per instance from a fresh System.Random; Next gives a value
            // from 0 up to but not including int.MaxValue, and it stays fixed afterwards.
            RandomSeed = new System.Random().Next();
            RecoveryManager = new NullRecoveryManager();
            RecoveryRecordManager = recoveryRecordManager;
        }

        /// <summary>
        /// バトル用ランダムシード値
        /// </summary>
        public int RandomSeed { get; private set; }

        public IRecoveryManager RecoveryManager { get; private set; }
        public IRecoveryRecordManager RecoveryRecordManager { get; private set; }

        public IBattleResourceMgr CreateResourceMgr()
        {
            return new BattleResourceMgr();
        }

        public VfxMgr CreateVfxMgr()
        {
            return new VfxMgr();
        }

        /// <summary>
        /// Virtual so the tutorial subclasses below replace only the phase creator and keep this
        /// seed and these managers.
        /// </summary>
        public virtual IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
        {
            return new SingleBattlePhaseCreator(battleMgr);
        }
    }

    public class NetworkBattleMgrContentsCreator : IBattleMgrContentsCreator
    {
        public NetworkBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager)
        {
            RecoveryManager = new NullRecoveryManager();
            RecoveryRecordManager = recoveryRecordManager;
        }

        /// <summary>
        /// Not cached: each read fetches the current seed from the network user info.
        /// </summary>
        public int RandomSeed
        {
            get
            {
                return GameMgr.GetIns().GetNetworkUserInfoData().GetRandomSeed();
            }
        }

        public IRecoveryManager RecoveryManager { get; private set; }
        public IRecoveryRecordManager RecoveryRecordManager { get; private set; }

        public IBattleResourceMgr CreateResourceMgr()
        {
            return new BattleResourceMgr();
        }

        public VfxMgr CreateVfxMgr()
        {
            return new VfxMgr();
        }

        public IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
        {
            // The casts require a NetworkWatchBattleMgr when watching and a
            // NetworkBattleManagerBase otherwise; any other type throws InvalidCastException.
            if (GameMgr.GetIns().IsWatchBattle)
            {
                return new NetworkWatchBattlePhaseCreator((NetworkWatchBattleMgr)battleMgr);
            }
            return new NetworkBattlePhaseCreator((NetworkBattleManagerBase)battleMgr);
        }
    }

    public abstract class RecoveryBattleMgrContentsCreatorBase : IBattleMgrContentsCreator
    {
        /// <summary>
        /// RecoveryManager is not set here; a derived constructor must assign it before RandomSeed
        /// or the Create methods are used, since they dereference it.
        /// </summary>
        protected RecoveryBattleMgrContentsCreatorBase(IRecoveryRecordManager recoveryRecordManager)
        {
            RecoveryRecordManager = recoveryRecordManager;
        }

        public int RandomSeed
        {
            get
            {
                return RecoveryManager.RandomSeed;
            }
        }

        public IRecoveryManager RecoveryManager { get; protected set; }
        public IRecoveryRecordManager RecoveryRecordManager { get; private set; }

        public IBattleResourceMgr CreateResourceMgr()
        {
            var creator = new RecoveryBattleResourceMgr();
            // The resource manager starts loading when the recovery manager raises
            // OnEndDataRecovery; each call to this method adds another subscription.
            RecoveryManager.OnEndDataRecovery += creator.EnableLoadResouce;

            return creator;
        }

        public VfxMgr CreateVfxMgr()
        {
            var creator = new RecoveryVfxMgr();
            // The VFX manager is told when recovery starts and when data recovery ends, through
            // the same recovery manager.
            RecoveryManager.OnStartRecovery += creator.StartDataRecovery;
            RecoveryManager.OnEndDataRecovery += creator.EndDataRecovery;

            return creator;
        }

        public abstract IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr);
    }

    public class RecoverySingleBattleMgrContentsCreator : RecoveryBattleMgrContentsCreatorBase
    {
        public RecoverySingleBattleMgrContentsCreator()
            : base(new SingleBattleRecoveryRecordManager())
        {
            // The recovery record is read from a fixed file name inside the recorder's directory.
            var path = OperationRecorderBase.RecordDirectoryPath + "recovery_single.json";

            RecoveryManager = new SingleBattleRecoveryManager(path);
        }

        public override IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
        {
            // Recorded mulligan info means the mulligan was completed, so play resumes at the main
            // phase; otherwise the mulligan is redone.
            if (RecoveryManager.HasMulliganInfo)
            {
                return new RecoverySingleBattleMainPhaseCreator(battleMgr, RecoveryManager);
            }
            else
            {
                return new RecoverySingleBattleMulliganPhaseCreator(battleMgr, RecoveryManager);
            }
        }

        public SetupConditionInfo GetSetupConditionInfo()
        {
            // The cast matches the SingleBattleRecoveryManager assigned in the constructor.
            return ((SingleBattleRecoveryManager)RecoveryManager).GetSetupConditionInfo();
        }
    }

    public class RecoveryNetworkBattleMgrContentsCreator : IBattleMgrContentsCreator
    {
        private readonly RecoveryController _recoveryController;

        public RecoveryNetworkBattleMgrContentsCreator()
        {
            RecoveryManager = new NetworkBattleRecoveryManager();
            // Until recovery log sync finishes, a null record manager is exposed; the handler then
            // swaps in a network record manager and starts recording. Callers that read the
            // property earlier keep the null one.
            RecoveryRecordManager = new NullRecoveryRecordManager();
            _recoveryController = new RecoveryController();
            _recoveryController.OnFinishRecoveryLogSync += () =>
            {
                RecoveryRecordManager = new NetworkBattleRecoveryRecordManager();
                ToolboxGame.RealTimeNetworkBattle.StartRecoveryRecording();
            };
        }

        /// <summary>
        /// 再接続ならブロックサーバから送ってもらえるSeed値
        /// </summary>
        public int RandomSeed
        {
            get
            {
                // Read on each access from the recovery info sent on reconnect.
                return Data.BattleRecoveryInfo.seed;
            }
        }

        public IRecoveryManager RecoveryManager { get; protected set; }
        public IRecoveryRecordManager RecoveryRecordManager { get; private set; }

        public IBattleResourceMgr CreateResourceMgr()
        {
            // After a finished mulligan, resource loading waits for the controller's
            // OnFinishRecoveringData; before it, a plain resource manager is used.
            if (_recoveryController.IsMariganFinished)
            {
                var creator = new RecoveryBattleResourceMgr();
                _recoveryController.OnFinishRecoveringData += creator.EnableLoadResouce;

                return creator;
            }
            return new BattleResourceMgr();
        }

        public VfxMgr CreateVfxMgr()
        {
            return new VfxMgr();
        }

        public IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
        {
            // The battle manager is flagged as recovering before a phase creator is chosen, on
            // both paths.
            battleMgr.IsRecovery = true;

            var nbbm = (NetworkBattleManagerBase)battleMgr;
            if (_recoveryController.IsMariganFinished)
            {
                return new RecoveryNetworkBattleMainPhaseCreator(nbbm);
            }
            return new RecoveryNetworkBattleMulliganPhaseCreator(nbbm);
        }
    }

    /// <summary>
    /// Tutorial creators inherit the local seed and managers from the standard creator and change
    /// only the phase creator.
    /// </summary>
    public class StandardTutorialBattleMgrContentsCreator : StandardBattleMgrContentsCreator
    {
        public StandardTutorialBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager)
            : base(recoveryRecordManager)
        {
        }

        public override IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
        {
            return new StandardTutorialPhaseCreator(battleMgr);
        }
    }

    public class MidBattleTutorialBattleMgrContentsCreator : StandardBattleMgrContentsCreator
    {
        public MidBattleTutorialBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager)
            : base(recoveryRecordManager)
        {
        }

        public override IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
        {
            return new MidBattleTutorialPhaseCreator(battleMgr);
        }
    }

    public class WithMulliganTutorialBattleMgrContentsCreator : StandardBattleMgrContentsCreator
    {
        public WithMulliganTutorialBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager)
            : base(recoveryRecordManager)
        {
        }

        public override IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
        {
            return new WithMulliganTutorialPhaseCreator(battleMgr);
        }
    }
}
