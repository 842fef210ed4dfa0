/*
 * Runs or predicts AIAttackDestroy effects when an attacker hits a target. Execute calls the
 * effect of each qualifying tag, while CheckDestroyByAttackDestroy asks the same tags whether the
 * target would be destroyed and stops at the first yes. Both take the field and ParamQuery from
 * the attacker, not the tag owner, and skip tags with other argument types. Both do nothing when
 * either card is null or dead or when there are no tags.
 */
namespace Wizard {
    /// <summary>【アタックデストロイ】コレクション</summary>
    public class AttackDestroyTagCollection : TagCollection
    {
        // コンストラクタ
        public AttackDestroyTagCollection() {}

        // コピーコンストラク
        public AttackDestroyTagCollection(AttackDestroyTagCollection tagCollection) : base(tagCollection) {}

        /// <summary>TAGが実際に持つ「attackDestroy」コレクションを実行する </summary>
        public void Execute(AIVirtualCard tagOwner, AIVirtualCard attacker, AIVirtualCard attackTarget)
        {
            if(attacker == null || attackTarget == null || attacker.IsDead || attackTarget.IsDead || HasTag == false) {
                return;
            }
            AIVirtualField field = attacker.SelfField;
            AIParamQuery paramQuery = field.ParamQuery;
            for(int i = 0; i < TagList.Count; i++) {
                AIPlayTag tag = TagList[i];
                if ((tag.ArgumentExpressions is AIAttackDestroy) == false) {
                    continue;
                }
                // The condition is judged on the attacker's field for the tag owner, with the
                // attack target as reference.
                if (tag.CheckCondition(tagOwner, field.BestPlayPtn, paramQuery, field, null, attackTarget)) {
                    AIAttackDestroy attackDestroy = tag.ArgumentExpressions as AIAttackDestroy;
                    // Every qualifying tag executes; the loop does not stop after the first one.
                    attackDestroy.Execute(tagOwner, attacker, field, paramQuery, attackTarget);
                }
            }
        }

        /// <summary>TAGが実際に持つ「attackDestroy」コレクションで攻撃対象が破壊されるかを判定する </summary>
        public bool CheckDestroyByAttackDestroy(AIVirtualCard tagOwner, AIVirtualCard attacker, AIVirtualCard attackTarget)
        {
            if(attacker == null || attackTarget == null || attacker.IsDead || attackTarget.IsDead || HasTag == false) {
                return false;
            }
            AIVirtualField field = attacker.SelfField;
            AIParamQuery paramQuery = field.ParamQuery;
            for(int i = 0; i < TagList.Count; i++) {
                AIPlayTag tag = TagList[i];
                if ((tag.ArgumentExpressions is AIAttackDestroy) == false) {
                    continue;
                }
                if (tag.CheckCondition(tagOwner, field.BestPlayPtn, paramQuery, field, null, attackTarget)) {
                    AIAttackDestroy attackDestroy = tag.ArgumentExpressions as AIAttackDestroy;
                    // The method returns on the first tag that reports a destroy, so later tags
                    // are not asked.
                    if(attackDestroy.CheckDestroyByAttackDestroy(tagOwner, attacker, attackTarget)) {
                        return true;
                    }
                }
            }
            return false;
        }
    }
} // namespace Wizard
