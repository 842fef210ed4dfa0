/*
 * Adds up the play bonus that an owner's AIOtherPlayBonus tags give a particular card, for use in
 * scoring plays. A tag counts only if the card passes the tag's filters against the ally hand list
 * and the tag's condition holds for the owner and play pattern. Values are summed as floats, and
 * tags with other argument types are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;

namespace Wizard {
    /// <summary>味方カードのプレイに対するプレイボーナス</summary>
    public class AllyPlayBonusTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public AllyPlayBonusTagCollection() : base() { }

        // コピーコンストラクタ
        public AllyPlayBonusTagCollection(AllyPlayBonusTagCollection param) 
            : base(param)
        {}
        
        /// <summary> 特定カードのプレイボーナスを取得
        ///     <paramref name="tagOwner">tag持ちカード</paramref>
        ///     <paramref name="targetCard">見ている対象カード</paramref>
        ///     <paramref name="playPtn">プレイパターン</paramref>
        /// </summary>
        public float GetAllyPlayBonus (AIVirtualCard tagOwner, AIVirtualCard targetCard, List<int> playPtn)
        {
            // This reads the owner's own AllyPlayBonusTags flag rather than this instance's
            // HasTag, and a dead target card also yields 0.
            if(tagOwner == null || tagOwner.IsDead == true || tagOwner.TagCollections.AllyPlayBonusTags.HasTag == false || targetCard.IsDead == true) {
                return 0f;
            }
            float bonus = 0f;
            AIVirtualField tagOwnerField = tagOwner.SelfField;
            AIParamQuery paramQuery = tagOwnerField.ParamQuery;
            for(int i = 0; i < TagList.Count; i++) {
                AIPlayTag tag = TagList[i];
                if (tag.ArgumentExpressions is AIOtherPlayBonus) {
                    AIOtherPlayBonus otherPlayBonus = tag.ArgumentExpressions as AIOtherPlayBonus;
                    // プレイボーナスは味方の手札のみが対象
                    if (tagOwnerField.CheckMatchTargetFiltering(targetCard, tagOwnerField.AllyHandCards, otherPlayBonus.Filters, playPtn, tagOwner, null) && tag.CheckCondition(tagOwner, playPtn, paramQuery, tagOwnerField, null, null)) {
                        // The evaluated value depends only on the owner and the play pattern, not
                        // on the target card; two matching tags worth 0.5 each give 1.0.
                        bonus += otherPlayBonus.GetEvulateValue(tagOwner, playPtn);
                    }
                }
            }
            return bonus;
        }
    }
} // namespace Wizard
