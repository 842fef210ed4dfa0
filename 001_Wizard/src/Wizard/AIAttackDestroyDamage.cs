/*
 * Parses an attack destroy-damage effect laid out as filters, then a select type, then a damage
 * expression.
 */
namespace Wizard
{
    public class AIAttackDestroyDamage : AIFiltersAndSelectTypeArgument
    {
        readonly int DAMAGE_ARG_OFFSET = 1;

        public AIAttackDestroyDamage(string text)
            : base(text)
        { }

        public AIPolishConvertedExpression Damage { get; private set; }

        /// <summary>
        /// Moving the select type to second-last also makes the base class reserve two expressions,
        /// since its non-filter offset defaults to this value.
        /// </summary>
        protected override int SELECT_TYPE_OFFSET => 2;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            Damage = _exprList[_exprList.Count - DAMAGE_ARG_OFFSET];
        }
    }

} 
