/*
 * Builds the request for the hall-of-fame colosseum deck entry API. SetParameter turns the chosen
 * decks into their deck IDs and stores them in Params as a single JSON array string.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コロシアム殿堂戦 / デッキエントリー
	/// </summary>
	public class ColosseumDeckEntryHOFTask : BaseTask
	{
		public ColosseumDeckEntryHOFTask()
		{
			type = ApiType.Type.ColosseumHOFDeckEntry;
		}

		public void SetParameter( List<DeckData> deckList )
		{
			// パラメータ作成
			var param = new ColosseumDeckEntryHOFTaskParam();

			// json変換のためにint配列にする
			var list = new List<int>();
			for( int i = 0; i < deckList.Count; i++ )
			{
				list.Add( deckList[i].GetDeckID() );
			}
			// For decks with IDs 3 and 7 this gives the string "[3,7]". An empty deck list gives
			// "[]".
			param.deck_no_list = JsonMapper.ToJson( list );

			Params = param;
		}

		public class ColosseumDeckEntryHOFTaskParam : BaseParam
		{
			public string deck_no_list;
		}
	}
}
