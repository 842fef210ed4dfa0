/*
 * Returns the columns of one split CSV row in order, one per NextValue read.
 */
namespace Wizard
{
	/// <summary>
	/// Csv分割用クラス
	/// </summary>
	public class CsvColumns
	{
		#region メンバ変数
		private string[] _columnArray;
		private string _fileName;
		private int _index = -1;
		#endregion メンバ変数

		#region コンストラクタ
		public CsvColumns(string[] columns, string fileName)
		{
			_columnArray = columns;
			_fileName = fileName;
		}
		#endregion コンストラクタ

		#region プロパティ

		/// <summary>
		/// 次の値を取得.
		/// </summary>
		public string NextValue
		{
			get
			{
				// Starting from -1, the first read yields column 0. Reading past the last column
				// throws.
				_index++;
				return _columnArray[_index];
			}
		}
		#endregion プロパティ
	}
}
