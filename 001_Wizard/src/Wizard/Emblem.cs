/*
 * Holds one emblem master row parsed from string columns, plus acquired and new flags that start
 * false.
 */
namespace Wizard
{
	/// <summary>
	/// エンブレムマスター1件 (id, 名前, 画像パス, カテゴリID, 表示する言語 ("Jpn,Eng" 等、空はすべて))
	/// </summary>
	public class Emblem
	{
		public long _id;
		public string _name;
		public string _path;
		public int _categoryId;
		private readonly string _languages;

		public bool IsAcquired { get; private set; }
		public bool IsNew { get; private set; }

		public Emblem(string[] columns)
		{
			_id = long.Parse(columns[0]);
			_name = columns[1];
			_path = columns[2];
			_categoryId = int.Parse(columns[3]);
			// A row with only four columns gets an empty language list.
			_languages = columns.Length > 4 ? columns[4] : string.Empty;
		}

		public bool IsEnableInCurrentLanguage
		{
			get { return Degree.IsEnableInLanguage(_languages); }
		}

		/// <summary>
		/// IsAcquired can only be set here, and nothing in this class clears it.
		/// </summary>
		public void Acquired() { IsAcquired = true; }
		public void SetNew() { IsNew = true; }
		public void UnsetNew() { IsNew = false; }
	}
}
