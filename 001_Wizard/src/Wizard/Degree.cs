using System;

namespace Wizard
{
	/// <summary>
	/// 称号マスター1件 (id, 名前, 画像パス, カテゴリID, 獲得条件テキストID, 特別な称号か, 表示する言語)
	/// A special degree is shown in the list only once acquired.
	/// </summary>
	public class Degree
	{
		public int _id;
		public string _name;
		public string _path;
		public int _categoryId;
		public string _achievementText;
		public bool _isSpecial;
		private readonly string _languages;

		public bool IsAcquired { get; private set; }
		public bool IsNew { get; private set; }

		public Degree(string[] columns)
		{
			_id = int.Parse(columns[0]);
			_name = columns[1];
			_path = columns[2];
			_categoryId = int.Parse(columns[3]);
			_achievementText = columns[4];
			_isSpecial = columns[5] == "1";
			_languages = columns.Length > 6 ? columns[6] : string.Empty;
		}

		public bool IsEnableInCurrentLanguage
		{
			get { return IsEnableInLanguage(_languages); }
		}

		/// <summary>
		/// 言語の一覧 (カンマ区切り、空はすべての言語) に今の表記言語があるか
		/// </summary>
		public static bool IsEnableInLanguage(string languages)
		{
			if (string.IsNullOrEmpty(languages))
			{
				return true;
			}
			return Array.IndexOf(languages.Split(','), Cute.CustomPreference.GetTextLanguage()) >= 0;
		}

		public void Acquired() { IsAcquired = true; }
		public void SetNew() { IsNew = true; }
		public void UnsetNew() { IsNew = false; }
	}
}
