using System.Collections.Generic;

namespace Wizard
{
    public class EvoBonusTagCollection : TagCollection
    {
        public EvoBonusTagCollection() : base() { }
        public EvoBonusTagCollection(EvoBonusTagCollection param) : base(param) { }

        /// <summary>
        /// Sums the evo bonus of every matching tag; 0 for a missing or dead owner.
        /// </summary>
        public float GetEvoBonus(AIVirtualCard tagOwner, List<int> playPtn)
        {
            float evoBonus = 0f;

            if (tagOwner == null || tagOwner.IsDead || HasTag == false )
            {
                return evoBonus;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;


            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                {
                    evoBonus += tag.EvalArg(tagOwner, playPtn, query, field, null, null);
                }
            }

            return evoBonus;
        }
    }
}
