/*
 * Runs break buffs: for each tag whose condition holds on the owner's field with its BestPlayPtn,
 * it passes the broken card to the tag's AIBreakBuff. That call checks whether the card qualifies
 * and applies the buff itself. Nothing happens when the collection is empty.
 */
namespace Wizard {
    /// <summary>ブレイクバフタグ</summary>
    public class BreakBuffTagCollection : TagCollection
    {
        /// <summary>コンストラクタ</summary>
        public BreakBuffTagCollection() : base() { }
        
        /// <summary>コピーコンストラクタ</summary>
        public BreakBuffTagCollection(BreakBuffTagCollection param) : base(param) { }

        /// <summary>実際にブレイクバフを実行</summary>
        public void Execute(AIVirtualCard tagOwner, AIVirtualCard breakCard)
        {
            if(HasTag) {
                AIVirtualField field = tagOwner.SelfField;
                AIParamQuery query = field.ParamQuery;
                for(int i = 0; i < TagList.Count; i++) {
                    if(TagList[i].CheckCondition(tagOwner, field.BestPlayPtn, query, field, null, null)) {
                        AIBreakBuff breakBuff = TagList[i].ArgumentExpressions as AIBreakBuff;
                        breakBuff.CheckBreakCardLegalAndExecute(tagOwner, breakCard, field, query);
                    }
                }
            }
        }
    }
} // namespace Wizard
