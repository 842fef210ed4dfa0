/*
 * Declares no members of its own; all parsing and behaviour come from AIFiltersOnlyArgument.
 */
namespace Wizard
{
    /// <summary>
    /// 対象外指定
    /// </summary>
    public class AIIgnoreTarget : AIFiltersOnlyArgument
    {
        public AIIgnoreTarget(string text)
            : base(text)
        {
        }
    }
}
