/*
 * Extension methods that invoke each handler of a multicast Func returning VfxBase and gather all
 * results into one ParallelVfxPlayer. This lets every subscriber's vfx play together. A null
 * delegate yields NullVfx.GetInstance() instead. The four overloads differ only in arity: each
 * wraps the typed call in a lambda that casts the single-handler Delegate back.
 */
using System;

namespace Wizard.Battle.View.Vfx {
	public static class VfxResultEventExtension {
		public static VfxBase GetAllFuncVfxResults(this Func<VfxBase> func) {
			return CallAllFunc(func, VfxResultEvent => ((Func<VfxBase>)VfxResultEvent)());
		}

		public static VfxBase GetAllFuncVfxResults<T1>(this Func<T1, VfxBase> func, T1 arg1) {
			return CallAllFunc(func, VfxResultEvent => ((Func<T1, VfxBase>)VfxResultEvent)(arg1));
		}

		public static VfxBase GetAllFuncVfxResults<T1, T2>(this Func<T1, T2, VfxBase> func, T1 arg1, T2 arg2) {
			return CallAllFunc(func, VfxResultEvent => ((Func<T1, T2, VfxBase>)VfxResultEvent)(arg1, arg2));
		}

		public static VfxBase GetAllFuncVfxResults<T1, T2, T3>(this Func<T1, T2, T3, VfxBase> func, T1 arg1, T2 arg2,
			T3 arg3) {
			return CallAllFunc(func, VfxResultEvent => ((Func<T1, T2, T3, VfxBase>)VfxResultEvent)(arg1, arg2, arg3));
		}

		private static VfxBase CallAllFunc(Delegate func, Func<Delegate, VfxBase> call) {
			if (func == null) {
				return NullVfx.GetInstance();
			}

			var parallelVfxPlayer = ParallelVfxPlayer.Create();
			// Handlers are called in invocation-list order. A single subscriber still produces a
			// parallel player holding one vfx, and two subscribers produce one holding two.
			foreach (var singleFunc in func.GetInvocationList()) {
				var vfx = call(singleFunc);
				parallelVfxPlayer.Register(vfx);
			}

			return parallelVfxPlayer;
		}
	}
}
