/*
 * Sends an arena Two Pick card choice and updates the global TwoPickInfo rather than colosseum
 * data. On success the deck info is replaced, and the candidates are refreshed only while
 * selection is incomplete.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
	public class CardChooseTask : BaseTask {
		public class ArenaTwoPickCardChooseTaskParam : BaseParam
		{
			public int selected_id;
		}

		public CardChooseTask()
		{
			type = ApiType.Type.ArenaTwoPickCardChoose;
		}

		public void SetParameter( int selected_id )
		{
			// パラメータ作成
			var param = new ArenaTwoPickCardChooseTaskParam();
			param.selected_id = selected_id;

			Params = param;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			JsonData json = ResponseData["data"];

			Wizard.Data.TwoPickInfo.SetDeckInfo( json["deck_info"] );

			// This check reads deckInfo after SetDeckInfo, so it reflects the deck just returned.
			if ( !Wizard.Data.TwoPickInfo.deckInfo.isSelectCompleted ) {
				Wizard.Data.TwoPickInfo.SetCandidateCardList( json["candidate_card_list"] );
			}

			return status;
		}
	}
}
