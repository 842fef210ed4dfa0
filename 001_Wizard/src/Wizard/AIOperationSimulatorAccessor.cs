using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// Runs the AI's planned operations on virtual clones of the battle's players, never on the
    /// players themselves, and keeps the virtual field of the latest result.
    /// </summary>
    public class AIOperationSimulatorAccessor
    {
        private readonly EnemyAI _ai;

        public AIOperationSimulatorAccessor(EnemyAI ai)
            : this(ai, ai.CurrentVirtualField)
        {
        }

        public AIOperationSimulatorAccessor(EnemyAI ai, AIVirtualField field)
        {
            _ai = ai;
            CurrentField = field;
        }

        public AIVirtualField CurrentField { get; private set; }

        public BattlePlayerPair CallPlay(BattlePlayerPair sourcePair, BattleCardBase playCard, List<BattleCardBase> targets, List<int> playPtn)
        {
            var pair = sourcePair.VirtualClone(CloneActualFlags.All);
            var card = Find(pair, playCard);
            if (card != null)
            {
                pair.Self.BattleMgr.OperateMgr.PlayCard(card, pair.Self.IsPlayer, FindAll(pair, targets), false, null);
            }
            return Refresh(pair, playPtn);
        }

        public BattlePlayerPair CallEvolve(BattlePlayerPair sourcePair, BattleCardBase evoCard, BattleCardBase target, List<int> playPtn)
        {
            var pair = sourcePair.VirtualClone(CloneActualFlags.All);
            var card = Find(pair, evoCard);
            if (card != null)
            {
                var targets = target != null ? FindAll(pair, new List<BattleCardBase> { target }) : new List<BattleCardBase>();
                pair.Self.BattleMgr.OperateMgr.EvolutionCard(card, pair.Self.IsPlayer, targets, null);
            }
            return Refresh(pair, playPtn);
        }

        public BattlePlayerPair CallAttack(BattlePlayerPair sourcePair, BattleCardBase attacker, BattleCardBase target, List<int> playPtn)
        {
            var pair = sourcePair.VirtualClone(CloneActualFlags.All);
            var card = Find(pair, attacker);
            var attacked = Find(pair, target);
            if (card != null && attacked != null)
            {
                pair.Self.BattleMgr.OperateMgr.Attack(card, attacked, pair.Self.IsPlayer);
            }
            return Refresh(pair, playPtn);
        }

        /// <summary>
        /// The turn end of the AI's side: the turn end tags of its cards run on the field.
        /// </summary>
        public BattlePlayerPair CallTurnEnd(BattlePlayerPair sourcePair)
        {
            var pair = sourcePair.VirtualClone(CloneActualFlags.All);
            Refresh(pair, CurrentField != null ? CurrentField.BestPlayPtn : EnemyAI.EmptyPlayPtn);
            foreach (var card in CurrentField.CardListSet.AllyClassAndInplayCards.ToList())
            {
                card.TagCollections.TurnEndTags.Execute(card);
            }
            return pair;
        }

        /// <summary>
        /// The start of the opponent's turn: the AI's temporary buffs end and its followers attack
        /// again next turn.
        /// </summary>
        public BattlePlayerPair CallOpponentTurnStart(BattlePlayerPair sourcePair)
        {
            var pair = sourcePair.VirtualClone(CloneActualFlags.All);
            Refresh(pair, CurrentField != null ? CurrentField.BestPlayPtn : EnemyAI.EmptyPlayPtn);
            foreach (var card in CurrentField.AllyInplayCards)
            {
                if (card.IsDead) continue;
                card.ModifyAttack(-card.TempAttack);
                card.IsSummonDrunkenness = false;
            }
            return pair;
        }

        private BattlePlayerPair Refresh(BattlePlayerPair pair, List<int> playPtn)
        {
            CurrentField = AIVirtualField.CreateTemporaryVirtualField(_ai, _ai.ParamQuery, _ai.StyleQuery, pair, playPtn);
            return pair;
        }

        // The clone of card in pair: the card of the same index on the same side.
        private static BattleCardBase Find(BattlePlayerPair pair, BattleCardBase card)
        {
            if (card == null)
            {
                return null;
            }
            foreach (var player in new[] { pair.Self, pair.Opponent })
            {
                if (player.IsPlayer != card.IsPlayer) continue;
                if (player.Class != null && player.Class.Index == card.Index) return player.Class;
                var found = player.HandCardList.FirstOrDefault(c => c.Index == card.Index)
                    ?? player.InPlayCards.FirstOrDefault(c => c.Index == card.Index);
                if (found != null) return found;
            }
            return null;
        }

        private static List<BattleCardBase> FindAll(BattlePlayerPair pair, List<BattleCardBase> cards)
        {
            var result = new List<BattleCardBase>();
            if (cards == null)
            {
                return result;
            }
            foreach (var card in cards)
            {
                var found = Find(pair, card);
                if (found != null) result.Add(found);
            }
            return result;
        }
    }
}
