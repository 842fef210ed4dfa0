/*
 * Builds the request for the regular colosseum deck entry API. It sends the chosen decks' IDs as
 * one JSON array string, plus the isPublished flag unchanged as is_published.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コロシアム / デッキエントリー
	/// </summary>
	public class ColosseumDeckEntryTask : BaseTask
	{
		public ColosseumDeckEntryTask()
		{
			type = ApiType.Type.ColosseumDeckEntry;
		}

		public void SetParameter(List<DeckData> deckList,bool isPublished)
		{
			// パラメータ作成
			var param = new ColosseumDeckEntryTaskParam();

			// json変換のためにint配列にする
			var list = new List<int>();
			for (int i = 0; i < deckList.Count; i++)
			{
				list.Add(deckList[i].GetDeckID());
			}
			// IDs keep the order of deckList, so decks with IDs 2 and 5 become "[2,5]".
			param.deck_no_list = JsonMapper.ToJson(list);

			param.is_published = isPublished;

			Params = param;
		}

		public class ColosseumDeckEntryTaskParam : BaseParam
		{
			public string deck_no_list;
			public bool is_published;
		}
	}
}
