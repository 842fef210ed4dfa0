/*
 * Confirms the chosen Two Pick class. On success it sets the class on the first DeckList entry and
 * stores the first card candidates.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コロシアム / ツーピック / 職業確定処理
	/// </summary>
	public class ColosseumTwoPickClassSetTask : BaseTask
	{
		public ColosseumTwoPickClassSetTask()
		{
			type = ApiType.Type.ColosseumTwoPickClassSet;
		}

		public void SetParameter(int classId)
		{
			var param = new ColosseumTwoPickClassSetTaskParam();
			param.class_id = classId;

			Params = param;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			ArenaColosseum colosseum = Data.ArenaData.ColosseumData;
			JsonData json = ResponseData["data"];

			// DeckList[0] must already exist, as created by the class init or card get task; an
			// empty list throws here. The class applied is the one the server returns.
			colosseum.DeckList[0].SetDeckClassID( json["class_info"]["selected_class_id"].ToInt() );

			colosseum.TwoPickData.CandidateCard = new Scripts.Network.Data.TaskData.Arena.TwoPick.CandidateCardInfo( json["candidate_card_list"] );

			return status;
		}

		public class ColosseumTwoPickClassSetTaskParam : BaseParam
		{
			public int class_id;
		}
	}
}
