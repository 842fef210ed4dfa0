/*
 * Plays child effects one after another. Register queues a child only if it reports content.
 * Update starts the next queued child when none is running, advances it each frame, and drops it
 * once it ends. The player counts as ended when the queue is empty and no child runs, so an empty
 * player ends at once. Cancel swaps each queued child for its cancelled form, and the Get methods
 * flatten nested players for inspection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 登録された演出を登録された順に再生する。
	/// </summary>
	public class SequentialVfxPlayer : VfxBase
	{
		private Queue<VfxBase> _vfxQueue = new Queue<VfxBase>();

		private VfxBase _currentVfx;

		protected SequentialVfxPlayer()
		{
		}

		protected SequentialVfxPlayer(IEnumerable<VfxBase> vfxCollection)
		{
			foreach (VfxBase vfx in vfxCollection)
			{
				Register(vfx);
			}
		}

		protected SequentialVfxPlayer(params VfxBase[] vfxCollection)
		{
			foreach (VfxBase vfx in vfxCollection)
			{
				Register(vfx);
			}
		}

		public override bool IsEnd
		{
			get
			{
				return _vfxQueue.Count == 0 && _currentVfx == null;
			}
		}

		/// <summary>
		/// Only one child advances per call. A child is started and updated in the same frame it is
		/// dequeued. Any exception drops the current child so the next one starts on the following
		/// call.
		/// </summary>
		public override void Update(float dt, List<IEffectVfx> effectVfxList)
		{
            base.Update( dt, effectVfxList );

			if (IsEnd)
			{
				return;
			}

            try {
                if (_currentVfx == null) {
                    VfxBase nextVfx = _vfxQueue.Dequeue();
                    nextVfx.Play();
                    _currentVfx = nextVfx;
                }

                _currentVfx.Update( dt, effectVfxList );

                if (_currentVfx.IsEnd) {
                    VfxMgr.CheckAndAddEffectVfxList(_currentVfx, effectVfxList);
                    _currentVfx = null;
                }
            }
            catch (Exception) {
                _currentVfx = null;
            }
		}

		/// <summary>
		/// VFXを追加する。引数に指定したVFXが最後に実行される。
		/// </summary>
		public void Register<T>(T vfx) where T : VfxBase
		{
			// Children reporting no content are dropped here, so they never take up an update of
			// their own.
			if (!vfx.IsVfxNonEmpty())
			{
				return;
			}
			_vfxQueue.Enqueue(vfx);
		}

		public void Register<T>(IEnumerable<T> vfxCollection) where T : VfxBase
		{
			foreach (T vfx in vfxCollection)
			{
				Register(vfx);
			}
		}

		/// <summary>
		/// Only queued children are cancelled. The running child is left as it is, and the same
		/// player is returned.
		/// </summary>
		public override VfxBase Cancel()
		{
			Queue<VfxBase> cancelledVfxQueue = new Queue<VfxBase>(_vfxQueue.Count);
			while (_vfxQueue.Any())
			{
				cancelledVfxQueue.Enqueue(_vfxQueue.Dequeue().Cancel());
			}

			_vfxQueue = cancelledVfxQueue;

			return this;
		}

		/// <summary>
		/// Checks only the queue and not the running child, so a player whose last child is still
		/// playing reports empty.
		/// </summary>
		public override bool IsVfxNonEmpty()
		{
			return _vfxQueue.Any(v => v.IsVfxNonEmpty());
		}

		/// <summary>
		/// Removes by reference, rebuilding the queue without every matching entry. The running
		/// child is not affected.
		/// </summary>
		public void Remove(VfxBase vfx)
		{
			_vfxQueue = new Queue<VfxBase>(
				_vfxQueue.Where(s => s != vfx));
		}

		/// <summary>
		/// 格納している演出のリストを取得する
		/// </summary>
		public override List<string> GetVfxNames()
		{
			// Nested names come before their container's name. The running child is listed first,
			// and queued children that already report ended are skipped.
			var result = new List<string>();

			if (_currentVfx != null)
			{
				if ((_currentVfx.GetType()).ToString().Contains("ParallelVfxPlayer"))
				{
					result.AddRange(((ParallelVfxPlayer)_currentVfx).GetVfxNames());
				}
				else if ((_currentVfx.GetType()).ToString().Contains("SequentialVfxPlayer"))
				{
					result.AddRange(((SequentialVfxPlayer)_currentVfx).GetVfxNames());
				}
				result.Add((_currentVfx.GetType()).ToString());
			}

			foreach (VfxBase vfx in _vfxQueue)
			{
				if (vfx.IsEnd)
				{
					continue; 
				}
				if ((vfx.GetType()).ToString().Contains("ParallelVfxPlayer"))
				{
					result.AddRange(((ParallelVfxPlayer)vfx).GetVfxNames());
				}
				else if ((vfx.GetType()).ToString().Contains("SequentialVfxPlayer"))
				{
					result.AddRange(((SequentialVfxPlayer)vfx).GetVfxNames());
				}
				result.Add((vfx.GetType()).ToString());
			}

			return result;
		}

		/// <summary>
		/// Works like the names list but returns effect objects and uses type checks, so a
		/// container's children come before the container itself.
		/// </summary>
		public Queue<VfxBase> GetVfxQueue()
		{
			var result = new Queue<VfxBase>();

			if (_currentVfx != null)
			{
				if (_currentVfx is ParallelVfxPlayer)
				{
					foreach (var vfx in ((ParallelVfxPlayer)_currentVfx).GetVfxQueue())
					{
						result.Enqueue(vfx);
					}
				}
				else if (_currentVfx is SequentialVfxPlayer)
				{
					foreach (var vfx in ((SequentialVfxPlayer)_currentVfx).GetVfxQueue())
					{
						result.Enqueue(vfx);
					}
				}
				result.Enqueue(_currentVfx);
			}

			foreach (VfxBase vfx in _vfxQueue)
			{
				if (vfx.IsEnd)
				{
					continue;
				}
				if (vfx is ParallelVfxPlayer)
				{
					foreach (var v in ((ParallelVfxPlayer)vfx).GetVfxQueue())
					{
						result.Enqueue(v);
					}
				}
				else if (vfx is SequentialVfxPlayer)
				{
					foreach (var v in ((SequentialVfxPlayer)vfx).GetVfxQueue())
					{
						result.Enqueue(v);
					}
				}
				result.Enqueue(vfx);
			}

			return result;
		}

		public static SequentialVfxPlayer Create(IEnumerable<VfxBase> vfxCollection)
		{
			var instance = new SequentialVfxPlayer(vfxCollection);
			return instance;
		}

		public static SequentialVfxPlayer Create(params VfxBase[] vfxCollection)
		{
			var instance = new SequentialVfxPlayer(vfxCollection);
			return instance;
		}

		/// <summary>
		/// Unlike GetVfxQueue, this returns only the top-level children with no flattening, running
		/// child first.
		/// </summary>
		public List<VfxBase> GetAllVfxAsList()
		{
			var result = new List<VfxBase>();
			if (_currentVfx != null)
			{
				result.Add(_currentVfx);
			}
			result.AddRange(_vfxQueue);
			return result;
		}

		public List<VfxBase> GetCurrentVfxAsList()
		{
			var result = new List<VfxBase>();
			if (_currentVfx != null)
			{
				result.Add(_currentVfx);
			}
			return result;
		}
	}
}
