/*
 * Builds a token argument by handing its text straight to AICommonTokenArgument.
 */
namespace Wizard
{
    public class AISurvivedToken : AICommonTokenArgument
    {

        public AISurvivedToken(string text) : base(text)
        {
        }
    }
}
