using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// Picks the target a random effect is simulated on: the one that turns out worst for the AI's
    /// side (the ally side of the field), so that the AI does not count on luck.
    /// </summary>
    public static class AISimulationRemovalUtility
    {
        public static AIVirtualCard SelectWorstTargetForDamage(List<AIVirtualCard> candidates, int damage)
        {
            return SelectWorst(candidates, card =>
            {
                int amount = card.SimulateDamageAmount(damage, true, false);
                float loss = amount >= card.Life ? card.Value : amount * 0.1f;
                return card.IsAlly ? -loss : loss;
            });
        }

        public static AIVirtualCard SelectWorstTargetForDestroy(List<AIVirtualCard> candidates, AIVirtualField field, List<int> playPtn)
        {
            return SelectWorst(candidates, card =>
            {
                if (card.IsIndestructible || card.IsIndependent) return 0f;
                float loss = card.EvaluateValueOnField(playPtn, false, false) - card.EvaluateLeaveValue(playPtn);
                return card.IsAlly ? -loss : loss;
            });
        }

        public static AIVirtualCard SelectWorstTargetForBanish(List<AIVirtualCard> candidates, AIVirtualField field, List<int> playPtn)
        {
            return SelectWorst(candidates, card =>
            {
                if (card.IsIndependent) return 0f;
                float loss = card.EvaluateValueOnField(playPtn, false, false);
                return card.IsAlly ? -loss : loss;
            });
        }

        public static AIVirtualCard SelectWorstTargetForBuff(List<AIVirtualCard> candidates, int attack, int life)
        {
            return SelectWorst(candidates, card => (attack + life) * (card.IsAlly ? 1f : -1f));
        }

        // The living candidate whose outcome scores lowest for the AI; the first of equal ones.
        private static AIVirtualCard SelectWorst(List<AIVirtualCard> candidates, System.Func<AIVirtualCard, float> outcome)
        {
            AIVirtualCard worst = null;
            float worstScore = float.MaxValue;
            if (candidates == null)
            {
                return null;
            }
            foreach (var card in candidates)
            {
                if (card == null || card.IsDead) continue;
                float score = outcome(card);
                if (score < worstScore)
                {
                    worstScore = score;
                    worst = card;
                }
            }
            return worst;
        }
    }
}
