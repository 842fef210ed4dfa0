/*
 * Returns true at the first tag whose condition holds, judged on the owner's field and ParamQuery
 * for the given play pattern. It returns false for a null owner, an empty collection or no passing
 * tag, and no tag argument is evaluated.
 */
using System.Collections.Generic;
using Wizard;

namespace Wizard {
    /// <summary>FreeBreak権利を保持するコレクション</summary>
    public class BreakFirstTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public BreakFirstTagCollection() : base() { }

        // コピーコンストラクタ
        public BreakFirstTagCollection(BreakFirstTagCollection param) 
            : base(param)
        {}
        
        /// <summary>FreeBreakが可能かどうかを内部の変数を確認して判定する</summary>
        public bool EnabledBreakFirst(AIVirtualCard tagOwner, List<int> playPtn)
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
