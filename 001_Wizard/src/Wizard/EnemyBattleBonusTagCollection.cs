/*
 * Adds up a flat battle bonus the owner grants against a target, summing the argument of each tag
 * whose condition holds.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class EnemyBattleBonusTagCollection : TagCollection
    {
        public EnemyBattleBonusTagCollection() : base() { }
        public EnemyBattleBonusTagCollection(EnemyBattleBonusTagCollection param) : base(param) { }

        public float GetEnemyBattleBonus(AIVirtualCard tagOwner, AIVirtualCard targetCard, List<int> playPtn)
        {
            float enemyBattleBonus = 0f;

            // The gate reads the owner's EnemyBattleBonusTags flag, not this instance's HasTag.
            if (tagOwner == null || tagOwner.IsDead || targetCard == null || !tagOwner.TagCollections.EnemyBattleBonusTags.HasTag)
            {
                return enemyBattleBonus;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;

            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                {
                    // Conditions are checked for the owner, but the argument is evaluated for the
                    // target card.
                    enemyBattleBonus += tag.EvalArg(targetCard, playPtn, query, field, null, null);
                }
            }

            return enemyBattleBonus;
        }
    }
}
