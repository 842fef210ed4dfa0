/*
 * Builds one title-category entry from a split table row: column 0 is parsed as the integer ID,
 * and column 1 is a text ID resolved to the display name through the master data.
 */
namespace Wizard
{
    /// <summary>
    /// 称号カテゴリマスタ
    /// </summary>
    public class DegreeCategory
    {
        public int Id { get; }
        public string Name { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="columns">1行文の情報</param>
        public DegreeCategory(string[] columns)
        {
            int i = 0;

            // The row needs at least two columns, and int.Parse throws on a non-numeric first
            // column.
            Id = int.Parse(columns[i++]);
            Name = ConvertToCategoryText(columns[i++]);
        }

        /// <summary>
        /// カテゴリの文字をテキストIDから生成する
        /// </summary>
        /// <param name="textId"></param>
        /// <returns></returns>
        private string ConvertToCategoryText(string textId)
        {
            return Data.Master.GetDegreeCategoryText(textId);
        }
    }
}
