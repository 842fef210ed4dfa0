/*
 * Keeps an ordered list of policies. The list is created on the first AddPolicy call, so
 * PolicyList stays null until then. HasPolicy is true only when the list exists and has at least
 * one entry.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    public class AIPolicyCollection
    {
        public AIPolicyCollection()
        {
            PolicyList = null;
        }
        public List<AIPolicyData> PolicyList
        {
            get;
            protected set;
        }
        
        public bool HasPolicy {
            get
            {
                return (PolicyList != null && 0 < PolicyList.Count);
            }
        }

        public void AddPolicy(AIPolicyData policy)
        {
            if (PolicyList == null)
                PolicyList = new List<AIPolicyData>();

            PolicyList.Add(policy);
        }
    }
}
