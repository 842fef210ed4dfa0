/*
 * Sums the score for bouncing a card from the tags whose condition holds, evaluated with the
 * field's BestPlayPtn and ParamQuery. The owner is passed both as the card being checked and as
 * the reference card, and an empty collection scores 0.
 */
using UnityEngine;


namespace Wizard {
    /// <summary>バウンスの得点収集テーブル</summary>
    public class BounceBonusTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public BounceBonusTagCollection() : base() { }

        // コピーコンストラクタ
        public BounceBonusTagCollection(BounceBonusTagCollection param) 
            : base(param)
        {}

        /// <summary>バウンスボーナスを取得</summary>
        // <param name="tagOwner">tag持ちカード</param>
        public float GetBounceBonus (AIVirtualField field, AIVirtualCard tagOwner)
        {
            if(HasTag == true) {
                float bounceBonus = 0;
                for(int i = 0; i < TagList.Count; i++) {
                    if(TagList[i].CheckCondition(tagOwner, field.BestPlayPtn, field.ParamQuery, field, tagOwner, null)) {
                        // EvaluateArgument takes the field first and the owner twice, unlike the
                        // EvalArg calls in the other bonus collections.
                        bounceBonus += TagList[i].EvaluateArgument(field.BestPlayPtn, field.ParamQuery, field, tagOwner, tagOwner, null);
                    }
                }
                return bounceBonus;
            }
            return 0;
        }
    }
} // namespace Wizard
