using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// Helpers of the attack search: building attack sequences and scoring fields.
    /// </summary>
    public static class AISimulationUtility
    {
        /// <summary>
        /// One attack an attacker: the ally in play at each index, toward the leader where
        /// isLeaderList says so.
        /// </summary>
        public static List<AIVirtualActionInfo> GetActionInfoSequence(AIVirtualField field, int[] allyAttackers, bool[] isLeaderList)
        {
            var sequence = new List<AIVirtualActionInfo>();
            AIVirtualActionInfo premise = null;
            for (int i = 0; i < allyAttackers.Length; i++)
            {
                var info = new AIVirtualActionInfo(field.AllyInplayCards[allyAttackers[i]], premise);
                info.IsAttackLeader = i < isLeaderList.Length && isLeaderList[i];
                sequence.Add(info);
                premise = info;
            }
            return sequence;
        }

        public static List<AIVirtualCard> GetEnemyTargetSequence(AIVirtualField field, List<int> enemyIndexes)
        {
            return enemyIndexes.Select(i => field.EnemyInplayCards[i]).ToList();
        }

        /// <summary>
        /// An order of targets is worth trying only when the guards come before every follower
        /// without guard, since those can't be attacked while a guard stands.
        /// </summary>
        public static bool IsValidEnemyTargetIndexes(List<AIVirtualCard> enemyInplayCards, List<int> indexes)
        {
            bool nonGuardSeen = false;
            foreach (int index in indexes)
            {
                bool isGuard = enemyInplayCards[index].HasKeyword(AIScriptTokenArgType.GUARD);
                if (isGuard && nonGuardSeen)
                {
                    return false;
                }
                nonGuardSeen |= !isGuard;
            }
            return true;
        }

        /// <summary>
        /// The field's worth for the AI: its side's cards less the opposing side's. SIMPLE counts
        /// the cards and leaders as they stand, SELF_TURN adds the battle bonuses of the cards, and
        /// FULL also the leader life policies of the style.
        /// </summary>
        public static float EvaluateField(AIVirtualField field, EvaluationType type)
        {
            var playPtn = field.BestPlayPtn;
            bool useBonus = type != EvaluationType.SIMPLE;
            float value = 0f;
            foreach (var card in field.CardListSet.BothClassAndInplayCards)
            {
                if (card.IsDead)
                {
                    if (card.IsLeader) value += card.IsAlly ? -1000f : 1000f;
                    continue;
                }
                float cardValue = card.EvaluateValueOnField(playPtn, useBonus, false);
                if (type == EvaluationType.FULL && card.IsLeader && field.StyleQuery != null)
                {
                    cardValue += field.StyleQuery.LeaderLifeEvaluations.EvaluateLeaderLifeChange(card, card.MaxLife, card.Life);
                }
                value += card.IsAlly ? cardValue : -cardValue;
            }
            return value;
        }
    }
}
