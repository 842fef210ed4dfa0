/*
 * Holds one card pack's lookup ID with its full and short display names, all set once in the
 * constructor and read-only afterwards.
 */
namespace Wizard
{
    /// <summary>
    /// カードパックデータ実体
    /// </summary>
    public class CardSetName
    {
        /// <summary>パック検索用のID</summary>
        public string ID { get; }
        /// <summary>パックのフルネーム</summary>
        public string LongName { get; }
        /// <summary>パックの短縮名</summary>
        public string ShortName { get; }

        /// <summary>コンストラクタ</summary>
        /// <param name="id">パック検索用のID</param>
        /// <param name="longName">パックのフルネーム</param>
        /// <param name="shortName">パックの短縮名</param>
        public CardSetName(string id, string longName, string shortName)
        {
            // The values are stored as given, with no check for null or empty.
            ID = id;
            LongName = longName;
            ShortName = shortName;
        }
    }
}
