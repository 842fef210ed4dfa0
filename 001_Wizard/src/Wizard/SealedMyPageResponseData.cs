/*
 * Holds the sealed section of the my-page response, filled once by the JsonData constructor; the
 * properties have private setters, so they are set only in the constructors.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// マイページ応答のシールドの情報 (sealed_info: is_released, schedule_id, card_pack_id_list
	/// と、エントリー条件)
	/// </summary>
	public class SealedMyPageResponseData
	{
		/// <summary>
		/// シールドのエントリー条件
		/// </summary>
		public class SealedEntryData : ArenaEntryDataBase
		{
			public override PlayerStaticData.LootBoxType LootBoxType
			{
				get { return PlayerStaticData.LootBoxType.SEALED; }
			}
		}

		public bool IsReleased { get; private set; }
		public int ScheduleId { get; private set; }
		public string[] CardPackIdList { get; private set; }
		public SealedEntryData EntryData { get; private set; }

		public SealedMyPageResponseData()
		{
			// These defaults keep the pack list and entry data non-null, so JSON that lacks
			// card_pack_id_list still leaves an empty array.
			CardPackIdList = new string[0];
			EntryData = new SealedEntryData();
		}

		public SealedMyPageResponseData(JsonData sealedInfo) : this()
		{
			var keys = sealedInfo.Keys;
			// A missing is_released reads as false and a missing schedule_id as 0.
			IsReleased = keys.Contains("is_released") && sealedInfo["is_released"].ToBoolean();
			ScheduleId = keys.Contains("schedule_id") ? sealedInfo["schedule_id"].ToInt() : 0;
			if (keys.Contains("card_pack_id_list"))
			{
				var packs = sealedInfo["card_pack_id_list"];
				CardPackIdList = new string[packs.Count];
				for (int i = 0; i < packs.Count; i++)
				{
					CardPackIdList[i] = packs[i].ToString();
				}
			}
			// The whole sealed_info object is passed on, so the entry conditions are read from the
			// same level as the keys above.
			EntryData.SetEntryData(sealedInfo);
		}
	}
}
