using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// The cemeteries of a virtual field. Necromance spends cemetery cards; a reset goes back to
    /// the cards the field was made with.
    /// </summary>
    public class AIVirtualCemetery
    {
        private List<AIVirtualCard> _cards = new List<AIVirtualCard>();
        private List<AIVirtualCard> _initialCards = new List<AIVirtualCard>();
        private int _allySpent;
        private int _enemySpent;

        public AIVirtualCemetery()
        {
        }

        public AIVirtualCemetery(AIVirtualCemetery src)
        {
            _cards = new List<AIVirtualCard>(src._cards);
            _initialCards = new List<AIVirtualCard>(src._initialCards);
            _allySpent = src._allySpent;
            _enemySpent = src._enemySpent;
        }

        public void Add(AIVirtualCard card)
        {
            _cards.Add(card);
        }

        internal void SaveAsInitial()
        {
            _initialCards = new List<AIVirtualCard>(_cards);
            _allySpent = _enemySpent = 0;
        }

        /// <summary>
        /// Cards of the side's cemetery, less those necromance has spent.
        /// </summary>
        public int Count(bool isAlly)
        {
            return System.Math.Max(0, _cards.Count(c => c.IsAlly == isAlly) - (isAlly ? _allySpent : _enemySpent));
        }

        public void ResetAllCemetery()
        {
            _cards = new List<AIVirtualCard>(_initialCards);
            _allySpent = _enemySpent = 0;
        }

        /// <summary>
        /// Spends the cemetery cards that card's Necromance tags ask for when it is played.
        /// </summary>
        public void NecromanceWhenPlay(AIVirtualCard card, List<int> playPtn)
        {
            var field = card.SelfField;
            foreach (var tag in card.TagCollections.GetTags(AIPlayTagType.Necromance))
            {
                if (!tag.CheckCondition(card, playPtn, field.ParamQuery, field)) continue;
                int spend = (int)tag.EvalArg(card, playPtn, field.ParamQuery, field);
                if (spend <= 0 || Count(card.IsAlly) < spend) continue;
                if (card.IsAlly) _allySpent += spend; else _enemySpent += spend;
            }
        }

        /// <summary>
        /// The costliest follower of the side's cemetery that costs at most cost, or null.
        /// </summary>
        public AIVirtualCard GetReanimateCard(int cost, bool isAlly)
        {
            return _cards.Where(c => c.IsAlly == isAlly && c.IsUnit && c.Cost <= cost)
                .OrderByDescending(c => c.Cost).ThenBy(c => c.CardIndex).FirstOrDefault();
        }

        /// <summary>
        /// The cost of the card a reanimate of cost would bring back, -1 when none.
        /// </summary>
        public int GetReanimateCost(int cost, bool isAlly)
        {
            var card = GetReanimateCard(cost, isAlly);
            return card != null ? card.Cost : -1;
        }
    }
}
