using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// The cards of a field that have play bonus tags: ally cards with AllyPlayBonus tags and
    /// enemy cards with EnemyPlayBonus tags, which change the worth of playing a hand card.
    /// </summary>
    public class HandEvaluationTagHoldersCollection
    {
        private readonly List<AIVirtualCard> _allyHolders = new List<AIVirtualCard>();
        private readonly List<AIVirtualCard> _enemyHolders = new List<AIVirtualCard>();

        public HandEvaluationTagHoldersCollection(List<AIVirtualCard> cards)
        {
            foreach (var card in cards)
            {
                if (card.IsAlly && card.TagCollections.AllyPlayBonusTags.HasTag) _allyHolders.Add(card);
                if (!card.IsAlly && card.TagCollections.EnemyPlayBonusTags.HasTag) _enemyHolders.Add(card);
            }
        }

        public float GetPlayBonus(AIVirtualCard handCard, AIVirtualField field, List<int> playPtn)
        {
            float bonus = 0f;
            foreach (var holder in _allyHolders)
            {
                bonus += holder.TagCollections.AllyPlayBonusTags.GetAllyPlayBonus(holder, handCard, playPtn);
            }
            foreach (var holder in _enemyHolders)
            {
                bonus += holder.TagCollections.EnemyPlayBonusTags.GetEnemyPlayBonus(holder, handCard, playPtn);
            }
            return bonus;
        }
    }
}
