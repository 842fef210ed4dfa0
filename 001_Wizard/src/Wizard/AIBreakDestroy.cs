/*
 * Break-triggered destroy effect that uses the shared layout of filters followed by a trailing
 * select type.
 */
namespace Wizard
{
    public class AIBreakDestroy : AIFiltersAndSelectTypeArgument
    {
        public AIBreakDestroy(string text)
             : base(text)
        { }
    }

} 
