/*
 * Pairs an AI category with a policy type as a key. The == and != operators compare both fields by
 * value, while Equals and GetHashCode defer to the object base class and so work on the instance.
 */
using UnityEngine;
using UnityEngine.UI;
using Wizard;

namespace Wizard
{
    public class AIStyleKey
    {
        public AICategory category;
        public AIPolicyType policy;
        public AIStyleKey(AICategory _category, AIPolicyType _policy)
        {
            category = _category;
            policy = _policy;
        }

        /// <summary>
        /// Two keys are equal under == only when both the category and the policy match.
        /// </summary>
        public static bool operator ==(AIStyleKey lhs, AIStyleKey rhs)
        {
            return (lhs.category == rhs.category && lhs.policy == rhs.policy);
        }
        public static bool operator !=(AIStyleKey lhs, AIStyleKey rhs)
        {
            return !(lhs == rhs);
        }
        /// <summary>
        /// Unlike ==, this uses the object base behaviour, so two separately built keys with equal
        /// fields are not Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
