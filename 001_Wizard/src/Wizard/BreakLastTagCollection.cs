/*
 * Returns true at the first tag whose condition holds, judged on the owner's field and ParamQuery
 * for the given play pattern. It returns false for a null owner, an empty collection or no passing
 * tag, and it evaluates no tag arguments.
 */
using System.Collections.Generic;
using Wizard;

namespace Wizard {
    /// <summary>ブレイク権利を保持するコレクション</summary>
    public class BreakLastTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public BreakLastTagCollection() : base() { }

        // コピーコンストラクタ
        public BreakLastTagCollection(BreakLastTagCollection param) 
            : base(param)
        {}

        /// <summary>PoBreakが可能かどうかを内部の変数を確認して判定する</summary>
        public bool EnabledBreakLast(AIVirtualCard tagOwner, List<int> playPtn)
        {
            if(tagOwner == null || HasTag == false) {
                return false;
            }
            AIVirtualField field = tagOwner.SelfField;
            AIParamQuery paramQuery = field.ParamQuery;
            for(int i = 0; i < TagList.Count; i++) {
                if(TagList[i].CheckCondition(tagOwner, playPtn, paramQuery, field, null, null)) {
                    return true;
                }
            }
            return false;
        }
    }
} // namespace Wizard
