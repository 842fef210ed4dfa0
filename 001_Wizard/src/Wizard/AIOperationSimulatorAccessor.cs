using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
    /// <summary>
    /// Runs the AI's planned operations through the battle's own rules on virtual clones of the
    /// battle's players, never on the players themselves, and keeps the virtual field of the
    /// latest result. Each call clones its source pair, so a pair handed in stays as it was.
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
                pair.Self.PlayCard(card, new SkillProcessor(), FindAll(pair, targets));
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
                pair.Self.Evolve(card, new SkillProcessor(), false, targets);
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
                pair.Self.Attack(card, attacked, new SkillProcessor());
            }
            return Refresh(pair, playPtn);
        }

        /// <summary>
        /// The end of the AI side's turn, with its turn end skills.
        /// </summary>
        public BattlePlayerPair CallTurnEnd(BattlePlayerPair sourcePair)
        {
            var pair = sourcePair.VirtualClone(CloneActualFlags.All);
            pair.Self.TurnEnd(new SkillProcessor());
            return Refresh(pair, CurrentField != null ? CurrentField.BestPlayPtn : EnemyAI.EmptyPlayPtn);
        }

        /// <summary>
        /// The start of the opponent's turn, with its turn start skills; the card it would draw is
        /// unknown, so none is drawn.
        /// </summary>
        public BattlePlayerPair CallOpponentTurnStart(BattlePlayerPair sourcePair)
        {
            var pair = sourcePair.VirtualClone(CloneActualFlags.All);
            pair.Opponent.TurnStart(new SkillProcessor(), false);
            return Refresh(pair, CurrentField != null ? CurrentField.BestPlayPtn : EnemyAI.EmptyPlayPtn);
        }

        private BattlePlayerPair Refresh(BattlePlayerPair pair, List<int> playPtn)
        {
            CurrentField = AIVirtualField.CreateTemporaryVirtualField(_ai, _ai.ParamQuery, _ai.StyleQuery, pair, RemapPlayPtn(playPtn, pair));
            return pair;
        }

        // The play pattern's hand positions in the resulting hand: played cards drop out, the
        // others move up.
        private List<int> RemapPlayPtn(List<int> playPtn, BattlePlayerPair pair)
        {
            if (playPtn == null || playPtn.Count == 0 || CurrentField == null)
            {
                return EnemyAI.EmptyPlayPtn;
            }
            var result = new List<int>();
            foreach (int index in playPtn)
            {
                if (index < 0 || index >= CurrentField.AllyHandCards.Count) continue;
                int cardIndex = CurrentField.AllyHandCards[index].CardIndex;
                int position = pair.Self.HandCardList.FindIndex(c => c.Index == cardIndex);
                if (position >= 0) result.Add(position);
            }
            return result;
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
