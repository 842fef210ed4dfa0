/*
 * Sums the battle bonus from an owner's tags whose condition holds, starting at 0 and returning 0
 * for a null or dead owner or an owner without these tags. Tags whose argument uses EVAL are left
 * out here; for example, tags worth 2 and 3 plus one EVAL tag give 5.
 */
using System.Collections.Generic;

namespace Wizard {
    /// <summary>バトルボーナスタグ</summary>
    public class BattleBonusTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public BattleBonusTagCollection() : base() { }

        // コピーコンストラクタ
        public BattleBonusTagCollection(BattleBonusTagCollection param) 
            : base(param)
        {}

        /// <summary> バトルボーナスを取得
        ///     <paramref name="tagOwner">tag持ちカード</paramref>
        ///     <paramref name="playPtn">プレイパターン</paramref>
        /// </summary>
        public float GetBattleBonus (AIVirtualCard tagOwner, List<int> playPtn)
        {
            float bonus = 0.0f;
            // The guard reads the owner's BattleBonusTags flag, not this instance's.
            if (tagOwner == null || tagOwner.IsDead == true || tagOwner.TagCollections.BattleBonusTags.HasTag == false) {
                return bonus;
            }
            AIVirtualField tagOwnerField = tagOwner.SelfField;
            AIParamQuery paramQuery = tagOwnerField.ParamQuery;
            for(int i = 0; i < TagList.Count; i++) {
                AIPlayTag tag = TagList[i];
                if (tag.IsHoldingEVAL()) continue;      // EVALが引数で用いられている場合はスルー。攻撃時のAIEVAL減算の部分で足す
                if(tag.CheckCondition(tagOwner, playPtn, paramQuery, tagOwnerField, null, null)) {
                    bonus += tag.EvalArg(tagOwner, playPtn, paramQuery, tagOwnerField, null, null);
                }
            }
            return bonus;
        }
    }
} // namespace Wizard
