/*
 * A network recovery manager that does no replay work: the enemy deck is forty copies of one fixed
 * card ID, and Recovery and UpdateRecovery only return the shared empty effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Operation;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
    public class NetworkBattleRecoveryManager : RecoveryNetworkManagerBase
    {
        public NetworkBattleRecoveryManager()
        {
        }

        protected override List<int> CreateEnemyDeckIDList(BattleConditionEnemyInfo enemyInfo)
        {
            int cardId = 100011010;

            // Ignores enemyInfo and builds a new 40-entry list on each call.
            return Enumerable.Repeat(cardId, 40).ToList();
        }

        public override VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine)
        {
            return NullVfx.GetInstance();
        }

        public override VfxBase UpdateRecovery()
        {
            return NullVfx.GetInstance();
        }
    }
}
