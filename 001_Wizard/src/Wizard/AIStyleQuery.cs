using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// The play style of an AI: the policies of its style data that apply to its class, with the
    /// questions the simulations ask of them.
    /// </summary>
    public class AIStyleQuery
    {
        public AIStyleQuery(EnemyAI ai, List<AIPolicyData> policies, AICategory category)
        {
            AI = ai;
            Policies = new List<AIPolicyData>();
            LeaderLifeEvaluations = new LeaderLifeEvaluationCollection();
            EmoOnTurnEndPolicies = new EmoOnTurnEndPolicyCollection();
            if (policies == null)
            {
                return;
            }
            // Higher priority first; a policy of another class is left out.
            foreach (var policy in policies.Where(p => p.Category == AICategory.ALL || p.Category == category).OrderByDescending(p => p.Priority))
            {
                Policies.Add(policy);
                if (policy.Type == AIPolicyType.LeaderLifeEvaluation) LeaderLifeEvaluations.AddPolicy(policy);
                if (policy.Type == AIPolicyType.EmoOnTurnEnd) EmoOnTurnEndPolicies.AddPolicy(policy);
            }
        }

        public EnemyAI AI { get; private set; }
        public List<AIPolicyData> Policies { get; private set; }
        public LeaderLifeEvaluationCollection LeaderLifeEvaluations { get; private set; }
        public EmoOnTurnEndPolicyCollection EmoOnTurnEndPolicies { get; private set; }

        /// <summary>
        /// True when a PlayBreak policy holds for card: the style wants it played for what it does
        /// when it leaves rather than to stay on the field.
        /// </summary>
        public bool IsPlayBreak(BattleCardBase card, List<int> playPtn)
        {
            var field = AI != null ? AI.CurrentVirtualField : null;
            if (card == null || field == null)
            {
                return false;
            }
            var vcard = field.SearchVirtualCard(card);
            if (vcard == null)
            {
                return false;
            }
            foreach (var policy in Policies)
            {
                var playBreak = policy.Argument as AIPlayBreak;
                if (playBreak != null && policy.CheckCondition(vcard, playPtn, field.ParamQuery, field)
                    && field.CheckMatchTargetFiltering(vcard, null, playBreak.Filters, playPtn, vcard))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The sum of the values of the policies of type whose conditions hold.
        /// </summary>
        public float GetPolicyValue(AIPolicyType type, AIVirtualCard owner, List<int> playPtn)
        {
            float value = 0f;
            var field = owner.SelfField;
            foreach (var policy in Policies)
            {
                if (policy.Type == type && policy.CheckCondition(owner, playPtn, field.ParamQuery, field))
                {
                    value += policy.EvalArg(owner, playPtn, field.ParamQuery, field);
                }
            }
            return value;
        }
    }
}
