using System;
using System.Collections;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// Brings an interrupted battle back: the recorded setup and operations are played again on a
	/// fresh battle.
	/// </summary>
	public interface IRecoveryManager
	{
		int RandomSeed { get; }
		bool HasMulliganInfo { get; }
		void Setup();
		void RecoveryBeforeMulligan();
		VfxBase RecoveryMulligan(BattlePlayer battlePlayer, BattleEnemy battleEnemy);
		VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine);
		VfxBase UpdateRecovery();
		event Action OnStartRecovery;
		event Action OnEndDataRecovery;
		event Action OnEndRecovery;
	}
}
