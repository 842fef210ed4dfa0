/*
 * When no recorded battle is being recovered, every step hands back the shared empty effect, and
 * Recovery raises its three events in a row within the same call. Listeners waiting for the end of
 * a recovery therefore carry on at once.
 */
using System;
using System.Collections;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// The recovery of a battle that is not recovered: nothing to replay, and it ends at once.
	/// </summary>
	public class NullRecoveryManager : IRecoveryManager
	{
		/// <summary>
		/// With no record there is no seed to restore, so the seed is always zero.
		/// </summary>
		public int RandomSeed { get { return 0; } }
		public bool HasMulliganInfo { get { return false; } }

		public event Action OnStartRecovery;
		public event Action OnEndDataRecovery;
		public event Action OnEndRecovery;

		public void Setup()
		{
		}

		public void RecoveryBeforeMulligan()
		{
		}

		public VfxBase RecoveryMulligan(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine)
		{
			// Each event is raised only when it has handlers, in the order start, end of data,
			// end, with nothing replayed between them.
			if (OnStartRecovery != null)
			{
				OnStartRecovery();
			}
			if (OnEndDataRecovery != null)
			{
				OnEndDataRecovery();
			}
			if (OnEndRecovery != null)
			{
				OnEndRecovery();
			}
			return NullVfx.GetInstance();
		}

		public VfxBase UpdateRecovery()
		{
			return NullVfx.GetInstance();
		}
	}
}
