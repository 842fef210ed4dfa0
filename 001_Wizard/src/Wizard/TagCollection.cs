using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// Base of the per-kind collections of a virtual card's AI play tags: the tags in the order
    /// they were added. The copy constructor copies the list, not the tags.
    /// </summary>
    public class TagCollection
    {
        public TagCollection()
        {
            TagList = new List<AIPlayTag>();
        }

        public TagCollection(TagCollection param)
        {
            TagList = param != null ? new List<AIPlayTag>(param.TagList) : new List<AIPlayTag>();
        }

        public List<AIPlayTag> TagList { get; private set; }

        public bool HasTag
        {
            get { return TagList.Count > 0; }
        }

        public virtual void AddTag(AIPlayTag tag)
        {
            TagList.Add(tag);
        }

        public virtual void Clear()
        {
            TagList.Clear();
        }
    }
}
