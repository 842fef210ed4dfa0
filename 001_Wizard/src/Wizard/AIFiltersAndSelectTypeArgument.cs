/*
 * Splits an argument list into leading filters and a select type for effect classes that share
 * this layout. Subclasses move the select type with SELECT_TYPE_OFFSET and reserve more trailing
 * expressions with NON_FILTER_FIRST_OFFSET.
 */
namespace Wizard
{
    public class AIFiltersAndSelectTypeArgument : AIScriptArgumentExpressions
    {
        public System.Collections.Generic.List<AIScriptTokenBase> Filters { get; private set; }
        public AIScriptTokenArgType SelectType { get; private set; }

        public AIFiltersAndSelectTypeArgument(string text)
            : base(text)
        { }

        protected virtual int SELECT_TYPE_OFFSET => 1;

        protected virtual int NON_FILTER_FIRST_OFFSET => SELECT_TYPE_OFFSET;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            int end = _exprList.Count;

            // Too few expressions leave Filters null and SelectType at its default.
            if (_exprList.Count <= NON_FILTER_FIRST_OFFSET)
                return;

            // With the default offsets and [f0, f1, select], the filters are indexes 0 and 1 and
            // the select type is index 2; an unrecognised select type becomes ALL_SELECT.
            Filters = GetFilters(_exprList.GetRange(0, end - NON_FILTER_FIRST_OFFSET));

            AIPolishConvertedExpression selectTarget = _exprList[end - SELECT_TYPE_OFFSET];
            AIScriptTokenArgType argType = AIScriptTokenArgType.NONE;

            if (IsLegalSelectType(selectTarget, out argType))
            {
                SelectType = argType;
            }
            else
            {
                SelectType = AIScriptTokenArgType.ALL_SELECT;
            }
        }
    }

} 
