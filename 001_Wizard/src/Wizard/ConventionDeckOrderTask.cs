/*
 * Sends a new deck order for a tournament. SetParameter packs the tournament ID, the ordered deck
 * numbers and the API integer form of the format into Params.
 */
using Wizard;
using LitJson;

namespace Wizard
{
  public class ConventionDeckOrderTask : BaseTask
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConventionDeckOrderTask()
		{
			this.type = ApiType.Type.ConventionDeckOrder;
		}

		public class DeckOrderTaskParam : BaseParam
		{
            public string  tournament_id;
			public int[] deck_order;
            public int deck_format;
		}
		

		public void SetParameter(string tournament_id, int[] deck_order, Format format )
		{
			DeckOrderTaskParam param = new DeckOrderTaskParam();
            param.tournament_id = tournament_id;
			param.deck_order = deck_order;
            param.deck_format = Data.FormatConvertApi(format);

			this.Params = param;
		}
	}
}
