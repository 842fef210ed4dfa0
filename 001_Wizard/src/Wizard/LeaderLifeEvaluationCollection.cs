/*
 * Scores a change in leader life. It sums the evaluations of every policy whose condition holds,
 * checked against the leader's own field and that field's best play pattern. With no policies or
 * no matches the result is 0.
 */
namespace Wizard
{
    public class LeaderLifeEvaluationCollection : AIPolicyCollection
    {
        public LeaderLifeEvaluationCollection() : base()
        {
        }


        public float EvaluateLeaderLifeChange(AIVirtualCard leader, int defLife, int life)
        {
            float delta = 0.0f;


            if (HasPolicy)
            {
                AIVirtualField field = leader.SelfField;
                System.Collections.Generic.List<int> pPtn = field.BestPlayPtn;

                for (int i = 0; i < PolicyList.Count; i++)
                {
                    AIPolicyData policy = PolicyList[i];

                    // Every matching policy adds to the total. For example, two matches returning
                    // 1.5 and -0.5 give 1.0.
                    if (policy.CheckCondition(leader, pPtn, field.ParamQuery, field))
                    {
                        AILeaderLifeEvaluation arg = (policy.Argument as AILeaderLifeEvaluation);
                        delta += arg.Evaluate(defLife, life, leader, field, pPtn, field.ParamQuery);
                    }
                }
            }

            return delta;
        }
    }
}
