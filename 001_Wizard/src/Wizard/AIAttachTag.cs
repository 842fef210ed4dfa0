/*
 * Turns a three-word tag command (type, argument, condition) into an AIPlayTag. It trims the words
 * into an AIPlayTagAsset and initializes the tag from it.
 */
namespace Wizard
{
    public class AIAttachTag : AIScriptArgumentExpressions
    {
        public AIAttachTag(string text) : base(text)
        {
        }

        public AIPlayTag Tag { get; private set; }

        protected override void InitExpressions(string text)
        {
            var contents = this.SplitTextToWords(text);
            // A wrong word count is only logged, and parsing goes on.
            if (contents.Length != 3)
            {
                DebugTool.LogError("エラー！構文が正しくない気がする！");
            }

            var tagAsset = new AIPlayTagAsset();

            char[] trimchars = { '{', '}', ' ' };
            tagAsset.Type = contents[0].Trim(trimchars);
            tagAsset.Arg = contents[1].Trim(trimchars);
            tagAsset.Condition = contents[2].Trim(trimchars);


            Tag = new AIPlayTag();
            // A failed initialization is logged, but Tag still holds the new instance.
            if (!Tag.InitFromTextAsset(tagAsset))
            {
                DebugTool.LogError("AIPlayTagの初期化に失敗しました");
            }
        }
    }
}
