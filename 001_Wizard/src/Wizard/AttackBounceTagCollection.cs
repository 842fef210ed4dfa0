/*
 * When the tag owner attacks, bounces the cards chosen by each AIAttackBounce tag whose condition
 * holds. Conditions and filters are checked against the field's BestPlayPtn and ParamQuery, with
 * the attack target passed as the filter reference. Every selected card is sent to
 * field.BounceCard in list order.
 */
using System.Collections.Generic;

namespace Wizard {
    /// <summary> 【アタックバウンス】コレクション（カード保持者の攻撃時にバウンス）</summary>
    public class AttackBounceTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public AttackBounceTagCollection() : base() { }

        // コピーコンストラクタ
        public AttackBounceTagCollection(AttackBounceTagCollection param) 
            : base(param)
        {}

        /// <summary>攻撃時にバウンスを実行</summary>
        /// <param name="field">実行するVirtual場</param>
        /// <param name="tagOwner">attackTargetが行動するとき</param>
        /// <param name="attackTarget">攻撃対象</param>
        public void ExecuteAttackBounce(AIVirtualField field, AIVirtualCard tagOwner, AIVirtualCard attackTarget)
        {
            if (HasTag == true) {
                for(int i = 0; i < TagList.Count; i++)
                {
                    // [タグ実行可能条件]　プレイパターン制限・不滅状態・対象フィルター・在場中・移動状態でないこと
                    if (TagList[i].CheckCondition(tagOwner, field.BestPlayPtn, field.ParamQuery, field, tagOwner, attackTarget))
                    {
                        // The cast assumes that each tag in this collection carries an
                        // AIAttackBounce argument.
                        AIAttackBounce  attackBounce = TagList[i].ArgumentExpressions as AIAttackBounce;
                        // 攻撃方法によって条件に合致するカードを取得(どこからでも、在場からが選択可能)
                        List<AIVirtualCard> filterGotCards = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, attackBounce.Filters, tagOwner, field.BestPlayPtn, attackTarget, true);
                        if(filterGotCards != null && filterGotCards.Count>0) {
                            for(int j = 0; j < filterGotCards.Count; j++) {
                                field.BounceCard(filterGotCards[j]);
                            }
                        }
                    }
                }
            }
        }
    }
} // namespace Wizard
