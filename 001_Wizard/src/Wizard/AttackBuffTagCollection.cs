/*
 * Handles buffs triggered when the tag owner attacks, either applying them to the field or
 * describing them. ExecuteAttackBuff selects cards by the AIAttackBuff filters for each tag whose
 * condition holds, then applies the buff pair to all of them in one call, as temporary or
 * permanent according to TempOrPerm. GetBuffInfoList computes the same per-card buffs into an
 * AISimulationBuffInfoCollection without touching the field, and merges repeated hits on one card
 * through UpdateBuffInfo. Both use the field's BestPlayPtn and ParamQuery.
 */
using System.Collections.Generic;

namespace Wizard {
    /// <summary>【アタックバフ】コレクション（カード保持者が攻撃する時にバフ）</summary>
    public class AttackBuffTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public AttackBuffTagCollection() : base() { }

        // コピーコンストラクタ
        public AttackBuffTagCollection(AttackBuffTagCollection param) 
            : base(param)
        {}

        /// <summary>攻撃時にTAG保持者のバフを行う</summary>
        /// <param name="field">実行するVirtual場</param>
        /// <param name="tagOwner">attackTargetが行動するとき</param>
        /// <param name="attackTarget">攻撃対象</param>
        public void ExecuteAttackBuff(AIVirtualField field, AIVirtualCard tagOwner, AIVirtualCard attackTarget)
        {
            // There is no HasTag guard; with an empty list the loop simply runs zero times.
            for(int i = 0; i < TagList.Count; i++)
            {
                // [タグ実行可能条件]　プレイパターン制限・不滅状態・対象フィルター・在場中・移動状態でないこと
                if (TagList[i].CheckCondition(tagOwner, field.BestPlayPtn, field.ParamQuery, field, tagOwner, attackTarget))
                {
                    AIAttackBuff  attackBuff = TagList[i].ArgumentExpressions as AIAttackBuff;
                    // 攻撃方法によって条件に合致するカードを取得(どこからでも、在場からが選択可能)
                    List<AIVirtualCard> filterGotCards = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, attackBuff.Filters, tagOwner, field.BestPlayPtn, attackTarget, true);
                    if(filterGotCards != null && filterGotCards.Count>0) {
                        // The buff amounts are evaluated once per tag, and the same pair goes to
                        // every selected card.
                        Tuple<int, int> attackBuffValue = attackBuff.GetBuff(tagOwner, attackTarget, field.BestPlayPtn, field.ParamQuery);
                        // Only TEMP marks the buff as temporary; any other value is applied as
                        // permanent.
                        bool isTemp = attackBuff.TempOrPerm == AIScriptTokenArgType.TEMP;
                        field.ApplyAllBuffToVirtualField(filterGotCards, attackBuffValue.first, attackBuffValue.second, isTemp);
                    }
                }
            }
        }

        /// <summary> 攻撃バフの実行情報リストを返す </summary>
        public Wizard.AISimulationBuffInfoCollection GetBuffInfoList(AIVirtualField field, AIVirtualCard tagOwner, AIVirtualCard attackTarget) {
            AISimulationBuffInfoCollection ret = new AISimulationBuffInfoCollection();
            for(int i = 0; i < TagList.Count; i++) {
                AIAttackBuff  attackBuff = TagList[i].ArgumentExpressions as AIAttackBuff;
                // 攻撃方法によって条件に合致するカードを取得(どこからでも、在場からが選択可能)
                if(TagList[i].CheckCondition(tagOwner, field.BestPlayPtn, field.ParamQuery, field, null, null) == false) {
                    continue; // 適用条件を満たしていない
                }
                List<AIVirtualCard> filterGotCards = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, attackBuff.Filters, tagOwner, field.BestPlayPtn, attackTarget, true);
                if(filterGotCards != null && filterGotCards.Count>0) {
                    Tuple<int, int> attackBuffValue = attackBuff.GetBuff(tagOwner, attackTarget, field.BestPlayPtn, field.ParamQuery);
                    bool isTemp = attackBuff.TempOrPerm == AIScriptTokenArgType.TEMP;
                    for (int j = 0; j < filterGotCards.Count; j++) { 
                        // A card picked by more than one tag is updated rather than added again,
                        // so the collection keeps one entry per card.
                        if(ret.Contains(filterGotCards[j])) {
                            ret.UpdateBuffInfo(filterGotCards[j], attackBuffValue.first, attackBuffValue.second, isTemp);
                        } else {
                            // A permanent buff fills only the last two values and leaves the first
                            // two at 0, while a temporary one fills all four; a (2,1) buff gives
                            // (0,0,2,1) when permanent and (2,1,2,1) when temporary.
                            Wizard.AISimulationBuffInfo buffInfo = !isTemp ? new AISimulationBuffInfo(0, 0, attackBuffValue.first, attackBuffValue.second) : new Wizard.AISimulationBuffInfo(attackBuffValue.first, attackBuffValue.second, attackBuffValue.first, attackBuffValue.second);
                            ret.Add(filterGotCards[j], buffInfo);
                        }
                    }
                }
            }
            return ret;
        }
    }
} // namespace Wizard
