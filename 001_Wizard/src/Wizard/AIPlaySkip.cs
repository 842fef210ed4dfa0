/*
 * Adds only the IsEvol flag, fixed at construction; argument parsing is inherited unchanged.
 */
namespace Wizard
{
    public class AIPlaySkip : AIScriptArgumentExpressions
    {
        public AIPlaySkip(string text, bool isEvol)
            : base(text)
        {
            IsEvol = isEvol;
        }

        /// <summary>
        /// 進化態での実行か
        /// </summary>
        public bool IsEvol { get; private set; }
    }
}
