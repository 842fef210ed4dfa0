/*
 * Runs turn-end effects for a living owner. Every tag whose condition holds under the field's best
 * play pattern executes its argument expression, whatever that expression's type.
 */
namespace Wizard
{
    public class TurnEndTagCollection : TagCollection
    {
        public TurnEndTagCollection() : base()
        {

        }

        public TurnEndTagCollection(TurnEndTagCollection param) : base(param)
        {

        }

        public void Execute(AIVirtualCard tagOwner)
        {
            if(tagOwner == null || tagOwner.IsDead || !HasTag)
            {
                return;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;
            for (int i = 0; i < TagList.Count; ++i)
            {
                var tag = TagList[i];
                // Conditions and execution both use the field's BestPlayPtn, read fresh for each
                // tag.
                if(tag.CheckCondition(tagOwner, field.BestPlayPtn, query, field))
                {
                    tag.ArgumentExpressions.Execute(tagOwner, field, field.BestPlayPtn, query);
                }
            }
        }
    }
}
