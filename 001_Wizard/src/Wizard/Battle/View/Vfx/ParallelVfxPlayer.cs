/*
 * Plays a set of effects at the same time, as a composite effect. Play starts every child in the
 * same call. Update advances each unfinished child and hands each finished child to VfxMgr's
 * effect list check. The player counts as ended once every child has ended, and an empty player
 * counts as ended at once. Cancel, name listing and queue building are also passed down to the
 * children, and they recurse into nested parallel and sequential players.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// VFX演出の並列プレイヤー
    /// </summary>
    public class ParallelVfxPlayer : VfxBase
    {
        /// <summary>
        /// null登録を記録済みかどうか
        /// </summary>
        private bool isVfxNullError;

        /// <summary>
        /// VFXのリスト
        /// </summary>
        private readonly List<VfxBase> _vfxList = new List<VfxBase>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected ParallelVfxPlayer()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vfxCollection">VFXコレクション</param>
        protected ParallelVfxPlayer(IEnumerable<VfxBase> vfxCollection)
        {
            // Both constructors add through Register, so any null entry in the collection is
            // dropped and logged rather than stored.
            foreach (var vfx in vfxCollection)
            {
                Register(vfx);
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vfxCollection">VFXコレクション</param>
        protected ParallelVfxPlayer(params VfxBase[] vfxCollection)
        {
            foreach (var vfx in vfxCollection)
            {
                Register(vfx);
            }
        }

        /// <summary>
        /// VFXが終了しているかどうか
        /// </summary>
        public override bool IsEnd => _vfxList.All(v => v.IsEnd);

        /// <summary>
        /// 演出の更新
        /// </summary>
        public override void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            // Because IsEnd needs every child to be ended, the whole player runs as long as its
            // slowest child.
            base.Update(dt, effectVfxList);
            foreach (var vfx in _vfxList)
            {
                if (vfx.IsEnd)
                {
                    // Finished children are offered to the effect list on every Update until the
                    // whole player ends, and they are never updated again.
                    VfxMgr.CheckAndAddEffectVfxList(vfx, effectVfxList); 
                    continue;
                }
                // Each Update passes the same dt to every unfinished child, so the children
                // advance in step.
                vfx.Update(dt, effectVfxList);
            }
        }

        /// <summary>
        /// VFXを開始
        /// </summary>
        public override void Play()
        {
            base.Play();
            // All children are started in one call in list order; none of them waits for another.
            foreach (var vfx in _vfxList)
            {
                vfx.Play();
            }
        }

        /// <summary>
        /// VFXの登録を受け付ける
        /// </summary>
        /// <typeparam name="T">VFX</typeparam>
        /// <param name="vfx">登録するVFX</param>
        public void Register<T>(T vfx) where T : VfxBase
        {
            // A null is never stored. Only the first null on this instance is logged, and any
            // later nulls are dropped without a log entry.
            if (vfx == null)
            {
                if (!isVfxNullError)
                {
                    isVfxNullError = true;
                    LocalLog.AccumulateTraceLog("CAUTION! ParallelVfxPlayer registered null object.");
                }

                return;
            }

            // Duplicates are not checked, so the same effect registered twice is started and
            // updated twice.
            _vfxList.Add(vfx);
        }

        /// <summary>
        /// すべてを制止
        /// </summary>
        /// <returns>自分自身</returns>
        public override VfxBase Cancel()
        {
            for (var index = 0; index < _vfxList.Count; index++)
            {
                // Each child is replaced by whatever its own Cancel returns, so the list can end
                // up holding a different object than was registered.
                _vfxList[index] = _vfxList[index].Cancel();
            }

            return this;
        }

        /// <summary>
        /// INSTANCEを含んでいるかどうか
        /// </summary>
        /// <returns>含んでいればTrue</returns>
        public override bool IsVfxNonEmpty()
        {
            // The player reports content when at least one child does; with no children it reports
            // none.
            return _vfxList.Any(vfx => vfx.IsVfxNonEmpty());
        }

        /// <summary>
        /// スタックされているVFXリスト名を再帰的に取り出す
        /// </summary>
        /// <returns>VFXリスト名</returns>
        public override List<string> GetVfxNames()
        {
            var vfxList = new List<string>();            
            foreach (var vfx in _vfxList)
            {
                // Players are matched by the runtime type's full name. A subclass whose name lacks
                // these words, such as a class derived from SequentialVfxPlayer, is listed only by
                // its own name and is not expanded.
                if (vfx.GetType().ToString().Contains("ParallelVfxPlayer"))
                {
                    vfxList.AddRange(((ParallelVfxPlayer)vfx).GetVfxNames());
                }
                else if (vfx.GetType().ToString().Contains("SequentialVfxPlayer"))
                {
                    vfxList.AddRange(((SequentialVfxPlayer)vfx).GetVfxNames());
                }
                // A nested player's names are added first, and its own type name is added after
                // them.
                vfxList.Add(vfx.GetType().ToString());
            }
            return vfxList;   
        }

        /// <summary>
        /// 演出を再帰的に取り出し、取り出した演出をキューにする
        /// </summary>
        /// <returns>演出キュー</returns>
        public Queue<VfxBase> GetVfxQueue()
        {
            var queue = new Queue<VfxBase>();
            if (this != null)
            {
                // Only nested parallel and sequential players, and their subclasses, are visited
                // here. What they return is added in list order.
                foreach (var vfx in _vfxList)
                {
                    if (vfx is ParallelVfxPlayer)
                    {
                        var parallelVfxPlayer = vfx as ParallelVfxPlayer;
                        foreach (var addVfx in parallelVfxPlayer.GetVfxQueue())
                        {
                            queue.Enqueue(addVfx);
                        }
                    }
                    else if (vfx is SequentialVfxPlayer)
                    {
                        var sequentialVfxPlayer = vfx as SequentialVfxPlayer;
                        foreach (var addVfx in sequentialVfxPlayer.GetVfxQueue())
                        {
                            queue.Enqueue(addVfx);
                        }
                    }
                }
            }

            return queue;
        }
        
        /// <summary>
        /// 並列演出を生成する
        /// </summary>
        /// <param name="vfxCollection">演出コレクション</param>
        /// <returns>並列演出</returns>
        public static ParallelVfxPlayer Create(IEnumerable<VfxBase> vfxCollection)
        {
            return new ParallelVfxPlayer(vfxCollection);
        }

        /// <summary>
        /// 並列演出を生成する
        /// </summary>
        /// <param name="vfxCollection">演出コレクション</param>
        /// <returns>並列演出</returns>
        public static ParallelVfxPlayer Create(params VfxBase[] vfxCollection)
        {
            return new ParallelVfxPlayer(vfxCollection);
        }

        /// <summary>
        /// 内部VFXリストを取得する
        /// </summary>
        /// <returns>内部VFXリスト</returns>
        public List<VfxBase> GetVfxList()
        {
            // The live list is returned, so changes made by the caller change what this player
            // plays.
            return _vfxList;
        }
    }
}
