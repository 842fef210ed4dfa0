namespace Wizard
{
	/// <summary>
	/// リーダー (クラスキャラ) マスター1件
	/// One row of the class character master: a leader skin of a class. The first skins of each
	/// class are owned from the start (is_default); others once acquired.
	/// Columns: chara_id, class_id, skin_id, chara_name, class_name, clan, class_color_id,
	/// hide_class_name, is_usable, is_default, path.
	/// </summary>
	public class ClassCharacterMasterData
	{
		public int chara_id;
		public int class_id;
		public int skin_id;
		public string chara_name;
		public string _className;
		public CardBasePrm.ClanType clan;
		public CardBasePrm.ClanType ClassColorId;
		public bool hide_class_name;
		public bool is_usable;
		/// <summary>リーダーのモデルのリソース名</summary>
		public string path;

		public bool IsAcquired { get; private set; }
		public bool IsNew { get; private set; }

		public ClassCharacterMasterData(string[] columns)
		{
			chara_id = int.Parse(columns[0]);
			class_id = int.Parse(columns[1]);
			skin_id = int.Parse(columns[2]);
			chara_name = columns[3];
			_className = columns[4];
			clan = (CardBasePrm.ClanType)int.Parse(columns[5]);
			ClassColorId = (CardBasePrm.ClanType)int.Parse(columns[6]);
			hide_class_name = columns[7] == "1";
			is_usable = columns[8] == "1";
			IsAcquired = columns[9] == "1";
			path = columns[10];
		}

		public void Acquired()
		{
			if (!IsAcquired)
			{
				IsAcquired = true;
				IsNew = true;
			}
		}

		public void UnsetNew()
		{
			IsNew = false;
		}
	}
}
