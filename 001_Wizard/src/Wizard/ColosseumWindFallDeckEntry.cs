/*
 * Builds the deck entry request for the WindFall colosseum API. It sends the chosen decks' IDs, in
 * list order, as one JSON array string.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	public class ColosseumWindFallDeckEntry : BaseTask
	{
		public ColosseumWindFallDeckEntry()
		{
			type = ApiType.Type.ColosseumWindFallDeckEntry;
		}

		public void SetParameter( List<DeckData> deckList )
		{
			// パラメータ作成
			var param = new ColosseumWindFallDeckEntryTaskParam();

			// json変換のためにint配列にする
			var list = new List<int>();
			for( int i = 0; i < deckList.Count; i++ )
			{
				list.Add( deckList[i].GetDeckID() );
			}
			// Decks with IDs 4 and 9 become "[4,9]".
			param.deck_no_list = JsonMapper.ToJson( list );

			Params = param;
		}

		public class ColosseumWindFallDeckEntryTaskParam : BaseParam
		{
			public string deck_no_list;
		}
	}
}
