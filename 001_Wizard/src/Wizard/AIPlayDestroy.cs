/*
 * Uses the inherited filter and select-type parsing with no behaviour of its own. It accepts
 * ALL_SELECT, RANDOM_SELECT and TARGET_SELECT as select types.
 */
namespace Wizard
{
    /// <summary>
    /// プレイ時破壊
    /// </summary>
    public class AIPlayDestroy : AIFiltersAndSelectTypeArgument
    {
        public AIPlayDestroy(string text)
            : base(text)
        {
        }

        protected override void CreateLegalSelectTypes()
        {
            LegalSelecyTypes = new AIScriptTokenArgType[] { AIScriptTokenArgType.ALL_SELECT, AIScriptTokenArgType.RANDOM_SELECT, AIScriptTokenArgType.TARGET_SELECT };
        }
    }
}
