/*
 * Attaches play tags to cards on the virtual field. InitExpressions splits the parsed argument
 * list into filters and a trailing timing token. Execute filters the field's class and in-play
 * cards and appends the owner's attach tags to each match.
 */
using System.Collections.Generic;
using Cute;

namespace Wizard
{
    /// <summary>
    /// 付与タグ
    /// </summary>
    public class AIGiveTag : AIScriptArgumentExpressions
    {
        public AIGiveTag(string text)
            : base(text)
        {
        }
        
        /// <summary>フィルタリスト</summary>
        public List<AIScriptTokenBase> Filters { get; private set; }

        /// <summary>タイミング区分</summary>
        public AIScriptTokenArgType TimingType { get; private set; }
        
        /// <summary>固有値引数(タイミング区分)位置オフセット</summary>
        private const int TIMING_TYPE_ARG_INDEX = 1;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            // Every expression except the last becomes a filter, so at least one expression is
            // required. With exactly one, the filters come from an empty range.
            Filters = GetFilters(_exprList.GetRange(0, _exprList.Count - 1));
            AIScriptTokenArgType foundTimingType = AIScriptTokenArgType.NONE;
            AIPolishConvertedExpression last = _exprList[_exprList.Count - 1];
            // TimingType is set only when the last expression is a timing token; otherwise it
            // keeps its default.
            if (IsTimingTokenArgType(last, ref foundTimingType)) {
                TimingType = foundTimingType;
            }
        }

        // 実行
        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            // フィルタに合致するカード一覧
            var targetList = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, Filters, tagOwner, playPtn, clashTarget);
            if (targetList.IsNotNullOrEmpty()) {
                List<AIPlayTag> attachTags = query.GetAttachTags(tagOwner.BaseId, tagOwner.IsAlly);
                for (int i = 0; i < targetList.Count; ++i) {
                    // Each target receives the same tag list, and every call appends again without
                    // removing earlier tags.
                    targetList[i].AttachedTags.AddRange(attachTags);
                }
            }
        }
    }
}
