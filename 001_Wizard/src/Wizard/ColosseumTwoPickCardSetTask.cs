/*
 * Confirms one Two Pick card choice by its selected_id and replaces TwoPickData.DeckData with the
 * deck returned.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コロシアム / ツーピック / 選択確定
	/// </summary>
	public class ColosseumTwoPickCardSetTask : BaseTask
	{
		public ColosseumTwoPickCardSetTask()
		{
			type = ApiType.Type.ColosseumTwoPickCardSet;
		}

		public void SetParameter(int selectedId)
		{
			var param = new ColosseumTwoPickCardSetTaskParam();
			param.selected_id = selectedId;

			Params = param;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			ArenaColosseum colosseum = Data.ArenaData.ColosseumData;
			JsonData json = ResponseData["data"];

			colosseum.TwoPickData.DeckData = new Scripts.Network.Data.TableData.Arena.TwoPick.Deck( json["deck_info"] );

			// New candidates are read only while the deck is incomplete. Once isSelectCompleted is
			// true, the previous CandidateCard object is left in place.
			if( !colosseum.TwoPickData.DeckData.isSelectCompleted )
			{
				colosseum.TwoPickData.CandidateCard = new Scripts.Network.Data.TaskData.Arena.TwoPick.CandidateCardInfo( json["candidate_card_list"] );
			}

			return status;
		}

		public class ColosseumTwoPickCardSetTaskParam : BaseParam
		{
			public int selected_id;
		}
	}
}
