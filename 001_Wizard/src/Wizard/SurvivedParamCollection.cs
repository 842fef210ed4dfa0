/*
 * Groups a card's three survived-effect collections (damage, buff and token) with two counters.
 * AddTag sorts incoming tags by type. ApplyAllSurvivedSkills then runs the pending rounds between
 * the applied counter and the damaged counter, so effects are never applied twice for the same
 * step.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// 生存時効果のパラメータ
    /// </summary>
    public class SurvivedParamCollection
    {
        /// <summary>
        /// DamegedIncrement marks how many rounds are due. ApplyedIncrement marks how many have
        /// already run.
        /// </summary>
        public int DamegedIncrement;
        public int ApplyedIncrement;

        public SurvivedParamCollection()
        {
            DamegedIncrement = 0;
            ApplyedIncrement = 0;
            SurvivedDamages = new SurvivedDamageTagCollection();
            SurvivedBuffs = new SurvivedBuffTagCollection();
            SurvivedTokens = new SurvivedTokenTagCollection();
        }

        /// <summary>
        /// For a null source, the counters stay 0 and all three collections stay null. A null
        /// sub-collection in the source also stays null in the copy.
        /// </summary>
        public SurvivedParamCollection(SurvivedParamCollection param)
        {
            if (param != null)
            {
                DamegedIncrement = param.DamegedIncrement;
                ApplyedIncrement = param.ApplyedIncrement;
                if (param.SurvivedDamages != null)
                {
                    SurvivedDamages = new SurvivedDamageTagCollection(param.SurvivedDamages);
                }
                if (param.SurvivedBuffs != null)
                {
                    SurvivedBuffs = new SurvivedBuffTagCollection(param.SurvivedBuffs);
                }
                if (param.SurvivedTokens != null)
                {
                    SurvivedTokens = new SurvivedTokenTagCollection(param.SurvivedTokens);
                }
            }
        }

        public SurvivedDamageTagCollection SurvivedDamages { get; private set; }

        public SurvivedBuffTagCollection SurvivedBuffs { get; private set; }

        public SurvivedTokenTagCollection SurvivedTokens { get; private set; }

        public void AddTag(AIPlayTag tag)
        {
            // Tags of any other type are ignored.
            switch (tag.Type)
            {
                case AIPlayTagType.SurvivedBuff:
                    SurvivedBuffs.AddTag(tag);
                    break;
                case AIPlayTagType.SurvivedDamage:
                    SurvivedDamages.AddTag(tag);
                    break;
                case AIPlayTagType.SurvivedToken:
                    SurvivedTokens.AddTag(tag);
                    break;
            }
        }

        /// <summary>
        /// 生存時効果のタグをすべてクリア
        /// </summary>
        public void ClearAll()
        {
            SurvivedBuffs.Clear();
            SurvivedTokens.Clear();
            SurvivedDamages.Clear();
        }

        /// <summary>
        /// 生存時の効果をすべて適用する
        /// </summary>
        public void ApplyAllSurvivedSkills(AIVirtualCard tagOwner, List<int> playPtn = null, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {

            if (tagOwner.IsDead)
            {
                return;
            }
            // Runs one round for each step from ApplyedIncrement up to DamegedIncrement. For
            // example, 1 and 3 give two rounds and leave ApplyedIncrement at 3, so calling again
            // with the same counters does nothing.
            for (int i = ApplyedIncrement; i < DamegedIncrement; ++i)
            {
                // Damage fires only in a round that starts with ApplyedIncrement at 0, so at most
                // once. For example, 0 and 2 give damage, buff and token in round one, then only
                // buff and token in round two.
                if (SurvivedDamages != null && ApplyedIncrement == 0)
                {
                    SurvivedDamages.ApplySurvivedDamage(tagOwner, playPtn, tagTarget, clashTarget);
                }
                if (SurvivedBuffs != null)
                {
                    SurvivedBuffs.ApplySurvivedBuff(tagOwner, playPtn, tagTarget, clashTarget);
                }
                if (SurvivedTokens != null)
                {
                    SurvivedTokens.ApplySurvivedToken(tagOwner, playPtn, tagTarget, clashTarget);
                }
                // Advancing here records the round as done, which stops a later call from
                // repeating it.
                ApplyedIncrement++;
            }
        }
    }
}
