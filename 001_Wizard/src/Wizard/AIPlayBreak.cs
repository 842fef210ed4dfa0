/*
 * Adds nothing to AIFiltersOnlyArgument; all parsing and behaviour are inherited.
 */
namespace Wizard
{
    /// <summary>
    /// プレイ時突破
    /// </summary>
    public class AIPlayBreak : AIFiltersOnlyArgument
    {
        public AIPlayBreak(string text)
            : base(text)
        {
        }
    }
}
