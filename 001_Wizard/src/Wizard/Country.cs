/*
 * Builds a country record from a split CSV row: column 0 is the id, and column 1 is a key looked
 * up in textDic.
 */
using System.Collections.Generic;

namespace Wizard
{
	public class Country
	{
		#region メンバ変数
		public readonly string _countryId;
		public readonly string _categoryText;

		#endregion メンバ変数

		#region prvate
		private int index = -1;
		#endregion

		#region コンストラクタ
		public Country(string[] columns, Dictionary<string, string> textDic)
		{
			_countryId = columns[++index];
			_categoryText = textDic[columns[++index]];
		}
		#endregion
	}
}
