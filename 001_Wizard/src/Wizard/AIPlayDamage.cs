/*
 * Parses filters followed by a select type, a damage value and an execution count. Allowed select
 * types are ALL_SELECT, RANDOM_SELECT and TARGET_SELECT.
 */
namespace Wizard
{
    /// <summary>
    /// プレイ時ダメージ
    /// </summary>
    public class AIPlayDamage : AIFiltersAndSelectTypeArgument
    {
        public AIPlayDamage(string text)
            : base(text)
        {
        }

        /// <summary>ダメージ値</summary>
        public AIPolishConvertedExpression Damage { get; private set; }

        /// <summary>実行回数値</summary>
        public AIPolishConvertedExpression ExecuteCount { get; private set; }

        /// <summary>
        /// The last three expressions are the select type, damage and count. With 5 expressions
        /// they sit at indexes 2, 3 and 4.
        /// </summary>
        protected override int SELECT_TYPE_OFFSET { get { return 3; } }

        /// <summary>
        /// The non-filter offset is tied to the select-type offset, so changing one moves both.
        /// </summary>
        protected override int NON_FILTER_FIRST_OFFSET { get { return SELECT_TYPE_OFFSET; } }

        /// <summary>実行回数オフセット</summary>
        private readonly int EXECUTE_COUNT_ARG_OFFSET = 1;

        /// <summary>ダメージオフセット</summary>
        private readonly int DAMAGE_ARG_OFFSET = 2;
        
        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            Damage = _exprList[_exprList.Count - DAMAGE_ARG_OFFSET];
            // Both are read from the end of _exprList after the base call.
            ExecuteCount = _exprList[_exprList.Count - EXECUTE_COUNT_ARG_OFFSET];
        }

        protected override void CreateLegalSelectTypes()
        {
            LegalSelecyTypes = new AIScriptTokenArgType[] { AIScriptTokenArgType.ALL_SELECT, AIScriptTokenArgType.RANDOM_SELECT, AIScriptTokenArgType.TARGET_SELECT };
        }
    }
}
