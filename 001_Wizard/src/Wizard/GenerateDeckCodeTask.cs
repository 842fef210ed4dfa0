using Cute;

namespace Wizard
{
	/// <summary>
	/// Asks the deck builder for the code of a deck; the code becomes Data.GenerateDeckCode.
	/// </summary>
	public class GenerateDeckCodeTask : BaseTask
	{
		/// <summary>
		/// Sent as the deck's format to the deck builder.
		/// </summary>
		public enum SubmitDeckType
		{
			NORMAL = 1,
			TWO_PICK,
		}

		public GenerateDeckCodeTask()
		{
			type = ApiType.Type.GenerateDeckCode;
		}

		public override string Url
		{
			get
			{
				return string.Format("{0}{1}", CustomPreference.GetDeckBuilderServerURL(), ApiType.ApiList[type]);
			}
		}

		public void SetParameter(int clanId, SubmitDeckType submitType, int[] cardIds, int[] phantomCardIds = null)
		{
			var param = new GenerateDeckImageTask.GenerateDeckCodeTaskParam();
			param.clan = clanId;
			param.deck_format = (int)submitType;
			param.cardID = cardIds;
			param.phantomCardID = phantomCardIds;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultNo.Normal)
			{
				return result;
			}

			Data.GenerateDeckCode = new DeckBuilder.GenerateDeckCode();
			Data.GenerateDeckCode.deck_code = ResponseData["data"]["deck_code"].ToString();
			return result;
		}
	}
}
