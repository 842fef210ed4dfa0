/*
 * Builds one practice-mode AI setting from a row of CSV columns, each parsed as an integer in a
 * fixed order.
 */
namespace Wizard
{

    /// <summary>
    /// csvデータを読み込み、管理する
    /// </summary>
    public class PracticeAISettingData
    {
        // --------------------
        // Property
        // --------------------
        public int ClassId { get; private set; }
        public int Difficulty { get; private set; }
        public int DeckId { get; private set; }
        public int StyleId { get; private set; }
        public int EmoteId { get; private set; }
        public int LogicLevel { get; private set; }
        public int MaxLife { get; private set; }

        // --------------------
        // Public Function
        // --------------------
        public PracticeAISettingData(string[] columns)
        {
            // Columns are read by position: class, difficulty, deck, style, emote, logic level and
            // max life. The row needs at least seven entries, or indexing throws
            // IndexOutOfRangeException. Any extra columns are ignored.
            int col = 0;
            ClassId = AIScriptParser.ParseInt(columns[col++]);
            Difficulty = AIScriptParser.ParseInt(columns[col++]);
            DeckId = AIScriptParser.ParseInt(columns[col++]);
            StyleId = AIScriptParser.ParseInt(columns[col++]);
            EmoteId = AIScriptParser.ParseInt(columns[col++]);
            LogicLevel = AIScriptParser.ParseInt(columns[col++]);
            MaxLife = AIScriptParser.ParseInt(columns[col++]);
        }
    }
}
