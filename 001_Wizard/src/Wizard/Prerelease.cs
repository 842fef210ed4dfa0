using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// プレリリース (新パック先行) 期間の情報 (ロードの pre_release_info: status, end_time,
	/// rotation_card_set_id_list)
	/// </summary>
	public class Prerelease
	{
		public enum eStatus
		{
			NONE = 0,
			PRE_ROTATION = 1,
			DISPLAY_DECK_ONLY = 2,
		}

		/// <summary>
		/// Null until the load answer has brought the information.
		/// </summary>
		public static Prerelease Instance { get; private set; }

		/// <summary>
		/// 今の状態 (ロード時の情報のもの、マイページで更新される)
		/// </summary>
		public static eStatus Status { get; set; }

		public DateTime EndTime { get; private set; }
		public List<int> RotationCardSetList { get; private set; }

		private Prerelease(JsonData data)
		{
			Status = (eStatus)data["status"].ToInt();
			EndTime = DateTime.Parse(data["end_time"].ToString());
			RotationCardSetList = new List<int>();
			if (data.Keys.Contains("rotation_card_set_id_list"))
			{
				var list = data["rotation_card_set_id_list"];
				for (int i = 0; i < list.Count; i++)
				{
					RotationCardSetList.Add(list[i].ToInt());
				}
			}
		}

		public static void Create(JsonData data)
		{
			Instance = new Prerelease(data);
		}
	}
}
