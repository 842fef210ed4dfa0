/*
 * Turns a five-word style command (category, priority, type, argument, condition) into
 * AIPolicyData. It builds an AIPolicyDataAsset without calling the base expression parser, and
 * marks it with ID -1.
 */
namespace Wizard
{
    public class AIAttachStyle : AIScriptArgumentExpressions 
    {
        public AIAttachStyle(string text) : base(text)
        {
        }

        public AIPolicyData Policy { get; private set; }

        protected override void InitExpressions(string text)
        {
            var contents = this.SplitTextToWords(text);
            // A word count other than five is only logged, and parsing continues.
            if (contents.Length != 5)
            {
                DebugTool.LogError("構文が正しくない気がする！");
            }

            var policyAsset = new AIPolicyDataAsset();
            // Braces and spaces are stripped from both ends of each word.
            char[] trimchars = { '{', '}', ' ' };
            policyAsset.Category = contents[0].Trim(trimchars);
            int prior = 0;
            // Priority falls back to 0 when the word is not an integer.
            if (int.TryParse(contents[1].Trim(trimchars), out prior))
            {
                policyAsset.Priority = prior;
            }
            else
            {
                policyAsset.Priority = 0;
            }
            policyAsset.Type = contents[2].Trim(trimchars);
            policyAsset.Arg = contents[3].Trim(trimchars);
            policyAsset.Cond = contents[4].Trim(trimchars);
            
            policyAsset.ID = -1;
            
            Policy = new AIPolicyData(policyAsset);
        }
    }
}
