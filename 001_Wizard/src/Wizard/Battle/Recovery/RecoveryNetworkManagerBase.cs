/*
 * Abstract recovery manager that answers most IRecoveryManager queries from the recorded battle
 * info in Data.BattleRecoveryInfo: first turn, seed, field and the IdxChangeSeed index. It returns
 * fixed values for mulligan availability and BGM. Subclasses supply the enemy deck, the start of
 * recovery and the per-frame update. Setup pushes the recorded character IDs into the global data
 * manager. The three public events forward their subscriptions to protected delegates, so derived
 * classes can raise them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// オペレーションをリカバリを実装する方式でリカバリーを実装している基底クラス
    /// </summary>
    public abstract class RecoveryNetworkManagerBase : IRecoveryManager
    {
        protected readonly RecoveryOperationInfo _operationInfo;

        protected bool _needUpdate = false;

        private readonly Queue<string> _skillTargetNameQueue;

        /// <summary>
        /// These are plain delegates rather than field-like events because a derived class cannot
        /// invoke a base class's field-like event; the public event accessors below add to and
        /// remove from these delegates.
        /// </summary>
        protected Action StartRecoveryEvent;
        protected Action EndDataRecoveryEvent;
        protected Action EndRecoveryEvent;

        /// <summary>
        /// リカバリーの開始処理
        /// </summary>
        public abstract VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine);
        /// <summary>
        /// アップデート処理
        /// </summary>
        public abstract VfxBase UpdateRecovery();

        /// <summary>
        /// 敵対戦時の敵のデッキの設定
        /// </summary>
        protected abstract List<int> CreateEnemyDeckIDList(BattleConditionEnemyInfo enemyInfo);

        public RecoveryNetworkManagerBase()
        {
        }

        /// <summary>
        /// プレイヤーのターンから始まったかどうか
        /// </summary>
        public bool? DidPlayerGoFirst
        {
            // The property is declared nullable, but this comparison always yields true or false.
            // It is true when the recorded first-turn viewer ID equals the local user's viewer ID.
            get { return Data.BattleRecoveryInfo.first_turn == PlayerStaticData.UserViewerID; }
        }
        /// <summary>
        /// かならずクリエーションなどリカバリーを開始する前にランダムシードを設定する
        /// </summary>
        public int RandomSeed
        {
            get
            {
                return Data.BattleRecoveryInfo.seed;
            }
        }
        /// <summary>
        /// マリガンは強制的に入れているので見れない
        /// </summary>
        public bool HasMulliganInfo
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// 戦闘をするフィールドのIDを用いて選択
        /// </summary>
        public int BackGroundId
        {
            get
            {
                return Data.BattleRecoveryInfo.field_id;
            }
        }

        /// <summary>
        /// リプレイ閲覧ではBGMはない。 0だと無音。
        /// </summary>
        public int BgmId
        {
            get
            {
                // 0だと無音。
                return -1;
            }
        }

        /// <summary>
        /// オペレーションリカバリファイルの出力時刻
        /// </summary>
        public long RecordTime
        {
            get
            {
                // Formats the current local clock time as HHmmss and parses it as a number, so
                // 14:05:09 becomes 140509. Leading zeros vanish, so 00:01:02 becomes 102, and no
                // day is included.
                long time = long.Parse(DateTime.Now.ToString("HHmmss"));
                return time;
            }
        }
        /// <summary>
        /// そのターンのどのインデックスのオペレーションで呪いを変更するかの情報
        /// </summary>
        public int IdxChangeSeed
        {
            get
            {
                return Data.BattleRecoveryInfo.IdxChangeSeed;
            }
        }
        /// <summary>
        /// ネットワークのオペレーションリカバリは最後に戦闘終了者決定戦までしちゃうので、例外バトルではネットリカバリは不可能
        /// 例外バトルでリプレイ閲覧クラスのインタフェースを抽象化して、フラグを設定することで、戦闘終了後アウトゲーム帰還せずに残った例外バトルのリプレイ閲覧を続ける
        /// </summary>
        public static bool failedRecoveryFlag
        {
            // The property is static, so its value is shared by every manager instance, and only
            // this class can set it.
            get;
            private set;
        }
        /// <summary>
        /// バトル関係なし情報の初期化処理
        /// </summary>
        public void Setup()
        {
            // Reads only the recorded recovery data and writes to the data manager; no battle
            // objects are touched.
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

            dataMgr.SetPlayerCharaId(Data.BattleRecoveryInfo.chara_id);
            dataMgr.SetEnemyCharaId(Data.BattleRecoveryInfo.opponent_chara_id);
        }
        /// <summary>
        /// マリガン前に必要な処理
        /// </summary>
        public virtual void RecoveryBeforeMulligan()
        {

        }

        /// <summary>
        /// マリガンの開始処理
        /// </summary>
        public virtual VfxBase RecoveryMulligan(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
        {
            // The default is no mulligan effect; subclasses may override this.
            return NullVfx.GetInstance();
        }

        public virtual string RecoveryPopSkillTargetCardName()
        {
            // The default returns an empty name rather than null.
            return string.Empty;
        }
        public event Action OnStartRecovery
        {
            // Each accessor below forwards to its protected delegate, so a handler added here is
            // the one a subclass invokes.
            add
            {
                this.StartRecoveryEvent += value;
            }

            remove
            {
                this.StartRecoveryEvent -= value;
            }
        }

        public event Action OnEndDataRecovery
        {
            add
            {
                this.EndDataRecoveryEvent += value;
            }

            remove
            {
                this.EndDataRecoveryEvent -= value;
            }
        }

        public event Action OnEndRecovery
        {
            add
            {
                this.EndRecoveryEvent += value;
            }

            remove
            {
                this.EndRecoveryEvent -= value;
            }
        }
    }
}
