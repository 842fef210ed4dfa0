/*
 * Vfx that ends when its predicate returns true or, if a timeout is given, once that many seconds
 * of Time.time have passed since its first Update. The predicate is evaluated on every Update,
 * including the first. Create replaces the predicate with one that is always true during recovery,
 * so such a vfx ends on its first Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.View.Vfx {

	public class WaitEventVfx : VfxBase {

		Func<bool> _func;
		float? _timeout;
		/// <summary>
		/// Null until the first Update finishes, so the timeout check cannot fire on that first
		/// Update.
		/// </summary>
		float? _startTime;

		WaitEventVfx(Func<bool> func, float? timeout = null) {
			this._func = func;
			this._timeout = timeout;
		}

		/// <summary>
		/// Update the specified dt and effectVfxList.
		/// </summary>
		/// <param name="dt">Dt.</param>
		/// <param name="effectVfxList">Effect vfx list.</param>
		public override void Update(float dt, List<IEffectVfx> effectVfxList) {
			base.Update(dt, effectVfxList);
			
			if(this._func()) {
				this.IsEnd = true;
			} else if(this._timeout != null && this._startTime != null) {
				this.IsEnd = Time.time >= this._startTime + this._timeout;
			}

			if(this._startTime == null) {
				this._startTime = Time.time;
			}
		}
		
		public static WaitEventVfx Create(Func<bool> func, float? timeout = null) {
			if(BattleMgrBase.GetIns().IsRecovery) {
				// During recovery both the given predicate and the timeout are discarded.
				return new WaitEventVfx(() => true);
			}
			
			return new WaitEventVfx(func, timeout);
		}

	} // class WaitEventVfx
}
