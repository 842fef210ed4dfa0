/*
 * Reports whether any of the owner's tags has its condition met for the given play pattern, judged
 * on the owner's field and ParamQuery. It returns true at the first passing tag, and false for a
 * null owner, an empty collection or no passing tag. No tag argument is ever evaluated.
 */
using System.Collections.Generic;
using Wizard;

namespace Wizard {
    /// <summary>ブレイク時に直前にプレイしたカードを破壊できるかどうか</summary>
    public class BreakBeforePlayTagCollection : TagCollection
    {
        /// <summary>コンストラクタ</summary>
        public BreakBeforePlayTagCollection() : base() { }
        
        /// <summary>コピーコンストラクタ</summary>
        public BreakBeforePlayTagCollection(BreakBeforePlayTagCollection param) : base(param) { }

        /// <summary>条件を満たすタグがあるかどうかを判定する</summary>
        public bool EnabledBreakBeforePlay(AIVirtualCard tagOwner, List<int> playPtn)
        {
            if(tagOwner == null || HasTag == false) {
                return false;
            }
            AIVirtualField field = tagOwner.SelfField;

            for(int i = 0; i < TagList.Count; i++) {
                if(TagList[i].CheckCondition(tagOwner, playPtn, field.ParamQuery, field, null, null)) {
                    return true;
                }
            }
            return false;
        }
    }
} // namespace Wizard
