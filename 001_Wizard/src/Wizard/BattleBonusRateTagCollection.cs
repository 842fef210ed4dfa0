/*
 * Multiplies together the battle bonus rates from an owner's tags whose condition holds. The
 * product starts at 1.0, so no passing tags, a null or dead owner, or an owner without these tags
 * leaves the rate at 1.0. Rates of 1.5 and 2.0 give 3.0, and a tag that evaluates to 0 zeroes the
 * whole rate.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard {
    /// <summary>バトルボーナス倍率タグ</summary>
    public class BattleBonusRateTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public BattleBonusRateTagCollection() : base() { }

        // コピーコンストラクタ
        public BattleBonusRateTagCollection(BattleBonusRateTagCollection param) 
            : base(param)
        {}

        /// <summary> バトルボーナスの掛け算を取得
        ///     <paramref name="tagOwner">tag持ちカード</paramref>
        ///     <paramref name="playPtn">プレイパターン</paramref>
        /// </summary>
        public float GetBattleBonusRate (AIVirtualCard tagOwner, List<int> playPtn)
        {
            float bonusRate = 1.0f;
            // The guard checks the owner's own BattleBonusRateTags flag rather than this
            // instance's HasTag.
            if (tagOwner == null || tagOwner.IsDead == true || tagOwner.TagCollections.BattleBonusRateTags.HasTag == false) {
                return bonusRate;
            }
            AIVirtualField tagOwnerField = tagOwner.SelfField;
            AIParamQuery paramQuery = tagOwnerField.ParamQuery;
            for(int i = 0; i < TagList.Count; i++) {
                AIPlayTag tag = TagList[i];
                if(tag.CheckCondition(tagOwner, playPtn, paramQuery, tagOwnerField, null, null)) {
                    bonusRate *= tag.EvalArg(tagOwner, playPtn, paramQuery, tagOwnerField, null, null);
                }
            }
            return bonusRate;
        }
    }
} // namespace Wizard
