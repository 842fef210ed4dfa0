/*
 * Runs queued work on a fixed number of Unity coroutines that all share one first-in-first-out
 * list. Each coroutine takes the front unit. An IEnumerator is started as a nested coroutine and
 * awaited, so at most num enumerators run at once, while an Action runs at once without yielding.
 * Start must be called after construction to begin polling, and Cancel flushes everything queued
 * before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cute {
	public class AsyncJob {
		class Unit {
			public object action;
			public Action cancelAction;
			public Unit( object action, Action cancelAction ) {
				this.action = action;
				this.cancelAction = cancelAction;
			}
		}

		private List<Unit> jobList = new List<Unit>();
		private int num;
		private MonoBehaviour mono;
		private bool isCancel;

		public AsyncJob( MonoBehaviour mono, int num ) {
			this.mono = mono;
			this.num = num;
		}

		public void Add( IEnumerator enumerator ) {
			jobList.Add( new Unit( enumerator, null ) );
		}

		public void Add( IEnumerator enumerator, Action calcelAction ) {
			jobList.Add( new Unit( enumerator, calcelAction ) );
		}

		public void Add( Action action ) {
			jobList.Add( new Unit( action, null ) );
		}

		public void Add( Action action, Action calcelAction ) {
			jobList.Add( new Unit( action, calcelAction ) );
		}

		/// <summary>
		/// Units queued ahead of the terminator are dropped, and only their cancelAction runs. The
		/// terminator's own cancelAction clears the flag, so units added after Cancel run normally.
		/// </summary>
		public void Cancel() {
			isCancel = true;
			Add( new Action( CancelTerminator ), new Action( CancelTerminator ) );
		}

		public void CancelTerminator() {
			isCancel = false;
		}

		public void Start() {
			for ( var i = 0; i < num; i++ ) {
				mono.StartCoroutine( MicroThread() );
			}
		}

		private IEnumerator MicroThread() {
			while ( true ) {
				// An idle coroutine yields one frame and checks the shared list again.
				if ( jobList.Count <= 0 ) {
					yield return null;
					continue;
				}

				var unit = jobList[0];
				jobList.RemoveAt( 0 );

				// キャンセル中
				if ( isCancel ) {
					if ( unit.cancelAction != null ) {
						unit.cancelAction();
					}
					continue;
				}

				if ( unit.action is IEnumerator ) {
					yield return mono.StartCoroutine( (IEnumerator)unit.action );
					continue;
				}

				if ( unit.action is Action ) {
					( (Action)unit.action )();
					continue;
				}
			}
		}
	}
}
