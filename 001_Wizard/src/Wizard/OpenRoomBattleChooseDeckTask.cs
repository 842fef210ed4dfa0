/*
 * Sends the deck choice for an open room. SetParameter goes through each custom deck of the
 * current format and maps its ID to its 1-based position in deckList, or "0" if deckList does not
 * contain it; the map is sent as JSON in deck_no_list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleChooseDeckTask : BaseTask
	{
		public OpenRoomBattleChooseDeckTask()
		{
			type = ApiType.Type.OpenRoomMultiDeckSet;
		}
        public int result_reason;

        public void SetParameter(string room_id, List<DeckData> deckList)
		{
			var param = new OpenRoomBattleChooseDeckTaskParam();
			param.room_id = room_id;

			Dictionary<string, string> deckIdToDeckNoMap = new Dictionary<string, string>();

		    DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

            int deckCount = dataMgr.GetCustomDeckNumCurrentFormat();
		    // Example: custom decks 5, 7 and 9 with deckList [7, 5] give
		    // {"5":"2","7":"1","9":"0"}.
		    for (int offset = 0; offset < deckCount; ++offset)
		    {
		        var deckId = dataMgr.GetCustomDeck_UsingOffset(Data.CurrentFormat, offset).GetDeckID();
		        int findIndex = 0;
		        for (int listId = 0; listId < deckList.Count; listId++)
		        {
		            var data = deckList[listId];
		            if (data.GetDeckID() == deckId)
		            {
		                // Each match overwrites deck_format, so it ends as the format of the last
		                // matched deck, or 0 if nothing matched.
		                param.deck_format = Data.FormatConvertApi(data.Format);
		                findIndex = listId + 1;
		                break;
		            }
		        }
		        deckIdToDeckNoMap.Add(deckId.ToString(), findIndex.ToString());

            }
            param.deck_no_list = JsonMapper.ToJson(deckIdToDeckNoMap);

            

			this.Params = param;
		}

		public class OpenRoomBattleChooseDeckTaskParam : BaseParam
		{

			public string room_id;
			public string deck_no_list;
			public int deck_format;
		}
	}
}
