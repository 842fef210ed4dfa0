/*
 * After the tag owner's attack destroys a unit, deals damage through AIAttackDestroyDamage tags.
 * For each tag whose condition holds, the damage is evaluated once and goes either to every card
 * the filters pick or, for random selection, to the single card returned by
 * SelectWorstTargetForDamage. The owner must still be alive, and the attack target must be a unit
 * that is now dead.
 */
using System;
using System.Collections.Generic;

namespace Wizard {
    /// <summary>【アタックデストロイドダメージ】コレクション（カード保持者の攻撃でカードを破壊した時に相手プレイヤーに破壊したカードのコストに依存するダメージを与える</summary>
    public class AttackDestroyDamageTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public AttackDestroyDamageTagCollection() : base() { }

        // コピーコンストラクタ
        public AttackDestroyDamageTagCollection(AttackDestroyDamageTagCollection param) 
            : base(param)
        {}
        
        /// <summary> タグ実行後の攻撃対象（カード保持者または以下のタグにより変更になった場合にそのカード保持者）を破壊したかどうか
        /// </summary>
        // コストダメージ適用
        public void ApplyAttackDestroyDamage(AIVirtualCard tagOwner, AIVirtualField field, AIVirtualCard attackTarget)
        {
            // タグ保持者が生存 かつ 攻撃対象がクリーチャー かつ 攻撃対象 が破壊された状態で実行する。
            if (tagOwner.IsDead == true || attackTarget.IsUnit == false || attackTarget.IsDead == false) {
                return;
            }

            // This check comes after the death test, so an empty collection still returns without
            // doing any work.
            if (HasTag == true) {
                for(int i = 0; i < TagList.Count; i++) {
                    AIPlayTag tag = TagList[i];
                    // [タグ実行可能条件]　プレイパターン制限・不滅状態・対象フィルター・在場中・移動状態でないこと
                    if (tag.CheckCondition(tagOwner, field.BestPlayPtn, field.ParamQuery, field, tagOwner, attackTarget)) {
                        AIAttackDestroyDamage attackDestryDamage = tag.ArgumentExpressions as AIAttackDestroyDamage;
                        List<AIVirtualCard> targetCards = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, attackDestryDamage.Filters, tagOwner, field.BestPlayPtn, attackTarget, true);
                        // When there are no candidates, only this tag is skipped; later tags still
                        // run.
                        if (targetCards == null || targetCards.Count <= 0) {
                            continue;
                        }

                        {
                            // The float result is truncated to int, so 2.7 becomes 2.
                            int damage = (int)attackDestryDamage.Damage.EvalArg(tagOwner, field.BestPlayPtn, field.ParamQuery, field, null, attackTarget);
                            // マルチターゲットならば全員
                            if (attackDestryDamage.SelectType == AIScriptTokenArgType.ALL_SELECT) {
                                for(int j = 0; j < targetCards.Count;++j) {
                                    targetCards[j].AddDamage(damage);
                                }
                            }
                            // 破壊選択ならば、最小の1体にのみ
                            else if (attackDestryDamage.SelectType == AIScriptTokenArgType.RANDOM_SELECT) {
                                var removalTarget = AISimulationRemovalUtility.SelectWorstTargetForDamage(targetCards, damage);
                                if (removalTarget != null) {
                                    removalTarget.AddDamage(damage);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
} // namespace Wizard
