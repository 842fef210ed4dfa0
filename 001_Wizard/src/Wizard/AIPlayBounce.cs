/*
 * Keeps the inherited filter and select-type parsing and sets the legal select types to
 * ALL_SELECT, RANDOM_SELECT and TARGET_SELECT.
 */
namespace Wizard
{
    public class AIPlayBounce : AIFiltersAndSelectTypeArgument
    {
        public AIPlayBounce(string text)
            : base(text)
        {
        }

        protected override void CreateLegalSelectTypes()
        {
            LegalSelecyTypes = new AIScriptTokenArgType[] { AIScriptTokenArgType.ALL_SELECT, AIScriptTokenArgType.RANDOM_SELECT, AIScriptTokenArgType.TARGET_SELECT };
        }
    }
}
