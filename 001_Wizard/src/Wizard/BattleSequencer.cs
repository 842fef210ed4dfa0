using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// Plays a sequence of attacks out on a virtual field, for the AI's search of its best attacks.
    /// </summary>
    public static class BattleSequencer
    {
        /// <summary>
        /// Each action's actor attacks in turn: the opposing leader where the action says so,
        /// otherwise the first living card of enemyTargets that it may attack (a guard first). An
        /// actor that is dead or can't attack any more does nothing. The attacked card is kept in
        /// the action's Target. Unless setting.IsSimple, the AI side's turn end tags run after the
        /// last attack.
        /// </summary>
        public static void ExecSimulation(AIVirtualField field, List<AIVirtualActionInfo> actionInfoSequence, List<AIVirtualCard> enemyTargets, SimulationSetting setting)
        {
            bool leaderAttacked = false;
            foreach (var info in actionInfoSequence)
            {
                var actor = info.Actor;
                if (actor == null || actor.IsDead || !actor.Attackable)
                {
                    continue;
                }
                bool guardStands = field.EnemyInplayCards.Any(c => c.IsUnit && !c.IsDead && c.HasKeyword(AIScriptTokenArgType.GUARD));
                AIVirtualCard target = null;
                if (info.IsAttackLeader)
                {
                    if (!actor.IsCantAttackClass && !guardStands && !field.EnemyClass.IsDead)
                    {
                        target = field.EnemyClass;
                    }
                }
                else
                {
                    target = enemyTargets.FirstOrDefault(c => !c.IsDead && (!guardStands || c.HasKeyword(AIScriptTokenArgType.GUARD)));
                }
                if (target == null)
                {
                    continue;
                }
                info.Target = target;
                EnemyAI.SimulateAttack(field, actor, target);
                leaderAttacked |= target.IsLeader;
            }
            if (leaderAttacked)
            {
                field.RunAfterLeaderAttackSimulation();
            }
            if (setting == null || !setting.IsSimple)
            {
                foreach (var card in field.CardListSet.AllyClassAndInplayCards.ToList())
                {
                    card.TagCollections.TurnEndTags.Execute(card);
                }
            }
        }
    }
}
