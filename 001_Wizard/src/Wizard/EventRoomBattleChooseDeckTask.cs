/*
 * Sends the deck choice for an event room. SetParameter turns the deck list into a JSON object
 * that maps each deck ID to its 1-based position in the list and stores it as a string in
 * deck_no_list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	public class EventRoomBattleChooseDeckTask : BaseTask
	{
		public EventRoomBattleChooseDeckTask()
		{
			type = ApiType.Type.EventRoomMultiDeckSet;
		}
		public int result_reason;

		private bool _isEventMode;

		public void SetParameter(string room_id, List<DeckData> deckList)
		{
			var param = new EventRoomBattleChooseDeckTaskParam();
			param.room_id = room_id;

			var deckIdToDeckNoMap = new Dictionary<string, string>();
			for (int index = 0; index < deckList.Count; index++)
			{
				var deckData = deckList[index];
				var deckDataId = deckData.GetDeckID();

				// The inner search stops at the first entry with this ID, so distinct IDs get
				// index + 1; for example IDs [12, 30] give {"12":"1","30":"2"}.
				var findIndex = 0;
				for (int j = 0; j < deckList.Count; j++)
				{
					var data = deckList[j];
					if (data.GetDeckID() == deckDataId)
					{
						findIndex = j + 1;
						break;
					}
				}

				// Dictionary.Add throws ArgumentException if deckList holds the same deck ID
				// twice.
				deckIdToDeckNoMap.Add(deckDataId.ToString(), findIndex.ToString());
			}

			param.deck_no_list = JsonMapper.ToJson(deckIdToDeckNoMap);

			this.Params = param;
		}

		public class EventRoomBattleChooseDeckTaskParam : BaseParam
		{

			public string room_id;
			public string deck_no_list;
		}
	}
}
