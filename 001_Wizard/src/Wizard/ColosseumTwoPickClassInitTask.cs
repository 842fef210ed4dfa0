/*
 * Starts Two Pick class selection. The three offered class IDs are stored on CandidateClass, and
 * the deck state is reset to an empty deck with one fresh DeckList entry.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コロシアム / ツーピック / 職業抽選初期化
	/// </summary>
	public class ColosseumTwoPickClassInitTask : BaseTask
	{
		public ColosseumTwoPickClassInitTask()
		{
			type = ApiType.Type.ColosseumTwoPickClassInit;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			ArenaColosseum colosseum = Data.ArenaData.ColosseumData;

			colosseum.TwoPickData.CandidateClass.classId1 = ResponseData["data"]["class_id_1"].ToInt();
			colosseum.TwoPickData.CandidateClass.classId2 = ResponseData["data"]["class_id_2"].ToInt();
			colosseum.TwoPickData.CandidateClass.classId3 = ResponseData["data"]["class_id_3"].ToInt();

			colosseum.TwoPickData.DeckData = new Scripts.Network.Data.TableData.Arena.TwoPick.Deck();
			// An empty array means code reading cardIds.Length, such as the card get task, sees 0
			// cards.
			colosseum.TwoPickData.DeckData.cardIds = new int[ 0 ];
			colosseum.DeckList.Clear();
			// ColosseumTwoPickClassSetTask later assigns the chosen class to this entry.
			colosseum.DeckList.Add( new DeckData( Format.Max, false ) );

			return status;
		}
	}
}
