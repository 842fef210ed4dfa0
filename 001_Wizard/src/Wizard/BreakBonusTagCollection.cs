/*
 * Sums the break bonus from an owner's tags whose condition holds, evaluated with the given play
 * pattern and the owner's field and ParamQuery. A null owner or an empty collection gives 0, and
 * the sum is kept as a float.
 */
using System.Collections.Generic;
using Wizard;

namespace Wizard {
    /// <summary>ブレイクボーナスタグ</summary>
    public class BreakBonusTagCollection : TagCollection
    {
        /// <summary>コンストラクタ</summary>
        public BreakBonusTagCollection() : base() { }
        
        /// <summary>コピーコンストラクタ</summary>
        public BreakBonusTagCollection(BreakBonusTagCollection param) : base(param) { }

        /// <summary>
        /// TAG効果で実際に有利不利を取る際の計算。スクリプト言語で計算
        /// </summary>
        public float GetBreakBonus(AIVirtualCard tagOwner, List<int> playPtn)
        {
            if(tagOwner == null || HasTag == false) {
                return 0f;
            }
            float breakBonus = 0f;
            AIVirtualField field = tagOwner.SelfField;
            AIParamQuery query = field.ParamQuery;
            for(int i = 0; i < TagList.Count; ++i) {
                var tag = TagList[i];
                // Tags using EVAL are skipped, so tags worth 1.0 and 2.0 plus one EVAL tag sum to
                // 3.0.
                if (tag.IsHoldingEVAL()) continue;      // EVALが引数で用いられている場合はスルー。攻撃時のAIEVAL減算の部分で足す
                if(tag.CheckCondition(tagOwner, playPtn, query, field, null, null)) {
                    breakBonus += tag.EvalArg(tagOwner, playPtn, query, field, null, null);
                }
            }
            return breakBonus;
        }

    }
} // namespace Wizard
