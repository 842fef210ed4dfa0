/*
 * Holds the list of removal tags for one removal element, plus a flag marking whether its first
 * target has been chosen.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// AI仮想盤面除去システム用の除去要素の情報
    /// </summary>
    public class AIVirtualRemovalInfo
    {
        public bool IsFirstTargetSelected;

        public AIVirtualRemovalInfo(List<AIPlayTag> tags)
        {
            Tags = tags;
            // Every new element starts with no first target selected.
            IsFirstTargetSelected = false;
        }

        /// <summary>
        /// 除去タグのリスト
        /// </summary>
        public List<AIPlayTag> Tags { get; private set; }
    }
}
