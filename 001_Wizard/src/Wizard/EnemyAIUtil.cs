using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// The moves of the simple AI that plays out a turn when the thinking one has run out of time.
    /// </summary>
    internal static class EnemyAIUtil
    {
        /// <summary>
        /// Every move pair.Self can make now: each playable hand card it can pay for, with the first
        /// selectable target of each of its select skills, and each attack its cards in play can
        /// make.
        /// </summary>
        public static List<AIMove> GetAllMoves(BattlePlayerPair pair)
        {
            var moves = new List<AIMove>();
            var self = pair.Self;
            var query = new AIParamQuery(null);
            foreach (var card in self.HandCardList.ToList())
            {
                if (!card.Movable(true) || card.Cost > self.Pp)
                {
                    continue;
                }
                if (!card.IsSpell && self.InPlayCards.Count() >= AIVirtualField.MAX_INPLAY)
                {
                    continue;
                }
                var targets = new List<BattleCardBase>();
                foreach (var skill in card.GetSelectTypeSkill(false))
                {
                    var target = query.GetSelectableCards(skill, pair).FirstOrDefault(c => !targets.Contains(c));
                    if (target != null) targets.Add(target);
                }
                moves.Add(new AIPlayMove(card, targets));
            }
            var opponentInplay = pair.Opponent.InPlayCards.ToList();
            foreach (var attacker in self.InPlayCards.ToList())
            {
                foreach (var target in pair.Opponent.ClassAndInPlayCardList.ToList())
                {
                    if (query.IsAttackPossible(attacker, target, opponentInplay))
                    {
                        moves.Add(new AIAttackMove(attacker, target));
                    }
                }
            }
            return moves;
        }

        /// <summary>
        /// The AI opponent's card played (or evolved) with no targets while a select skill of it has
        /// one: the AI picks them first (IEnemyAI.SelectSkillTarget), and its completed pick plays
        /// the card (OperateMgr.BattleCardSelect). True when the pick was handed to the AI.
        /// </summary>
        public static bool SelectSkillTargetFirst(BattleMgrBase mgr, BattleCardBase card, bool isPlayer, List<BattleCardBase> selectedCards, bool isEvolve)
        {
            if (isPlayer || mgr.EnemyAI == null || (selectedCards != null && selectedCards.Count > 0))
            {
                return false;
            }
            var pair = mgr.GetBattlePlayerPair(false);
            var query = new AIParamQuery(null);
            if (!card.GetSelectTypeSkill(isEvolve).Any(s => s.IsUserSelectType && query.GetSelectableCards(s, pair).Any()))
            {
                return false;
            }
            mgr.OperateMgr.StartSelectCard(card, isEvolve);
            mgr.EnemyAI.SelectSkillTarget(card, isEvolve);
            return true;
        }

        public static void TurnEnd(BattleMgrBase mgr, bool isPlayer)
        {
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.TurnEndOperation(isPlayer));
        }
    }
}
