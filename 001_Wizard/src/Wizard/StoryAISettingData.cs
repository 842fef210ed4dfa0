/*
 * Builds one story-mode AI setting from a CSV row, keyed by enemy AI id, with integer columns read
 * in a fixed order.
 */
namespace Wizard
{

    /// <summary>
    /// csvデータを読み込み、管理する
    /// </summary>
    public class StoryAISettingData
    {
        // --------------------
        // Property
        // --------------------
        public int EnemyAiId { get; private set; }
        public int DeckId { get; private set; }
        public int StyleId { get; private set; }
        public int EmoteId { get; private set; }
        public int LogicLevel { get; private set; }
        public bool UseInnerEmote { get; private set; }

        // --------------------
        // Public Function
        // --------------------
        public StoryAISettingData(string[] columns)
        {
            // Needs at least six columns: enemy AI id, deck, style, emote, logic level and
            // inner-emote flag.
            int col = 0;
            EnemyAiId = AIScriptParser.ParseInt(columns[col++]);
            DeckId = AIScriptParser.ParseInt(columns[col++]);
            StyleId = AIScriptParser.ParseInt(columns[col++]);
            EmoteId = AIScriptParser.ParseInt(columns[col++]);
            LogicLevel = AIScriptParser.ParseInt(columns[col++]);
            // Any value above zero counts as true. For example, "1" gives true, while "0" or "-1"
            // gives false.
            UseInnerEmote = AIScriptParser.ParseInt(columns[col++]) > 0;
        }
    }
}
