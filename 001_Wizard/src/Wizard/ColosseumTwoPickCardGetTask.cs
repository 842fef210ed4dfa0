/*
 * Fetches the Two Pick candidate cards and the current deck, and stores both on the shared
 * TwoPickData. DeckList is then rebuilt as a single deck that mirrors the server deck's class,
 * skin and cards.
 */
using LitJson;
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// コロシアム / ツーピック / 選択肢取得
	/// </summary>
	public class ColosseumTwoPickCardGetTask : BaseTask
	{
		public ColosseumTwoPickCardGetTask()
		{
			type = ApiType.Type.ColosseumTwoPickCardGet;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			ArenaColosseum colosseum = Data.ArenaData.ColosseumData;

			colosseum.TwoPickData.CandidateCard = new Scripts.Network.Data.TaskData.Arena.TwoPick.CandidateCardInfo( ResponseData["data"]["candidate_card_list"] );
			colosseum.TwoPickData.DeckData = new Scripts.Network.Data.TableData.Arena.TwoPick.Deck( ResponseData["data"]["deck_info"] );

			colosseum.DeckList.Clear();
			// The single deck is created with Format.Max.
			colosseum.DeckList.Add( new DeckData( Format.Max, false ) );
			List<int> cardIds = new List<int>( colosseum.TwoPickData.DeckData.cardIds.Length );
			cardIds.AddRange( colosseum.TwoPickData.DeckData.cardIds );
			colosseum.DeckList[0].SetDeckClassID( colosseum.TwoPickData.DeckData.classId );
			colosseum.DeckList[0].SetSkinId( colosseum.TwoPickData.DeckData.skinId );
			// An empty card list is never passed to SetCardIdList, so the new deck then has no
			// cards set.
			if ( cardIds.Count > 0 )
			{
				colosseum.DeckList[0].SetCardIdList( cardIds );
			}

			return status;
		}
	}
}
