namespace Wizard.RoomMatch
{
	/// <summary>
	/// オフライン公認対戦デッキ情報: the decks the player entered for a tournament, for the mode
	/// (0, or the battle's ModeType) and, when given, the room.
	/// </summary>
	public class DeckConventionInfoTask : BaseTask
	{
		public class DeckConventionInfoTaskParam : BaseParam
		{
			public int mode;
			public string tournament_id;
			public string room_id;
		}

		public DeckConventionInfoTask()
		{
			type = ApiType.Type.DeckInfoConvention;
		}

		private string _tournamentId;

		//大会に登録したデッキ
		public ConventionDeckList DeckList { get; private set; }

		public void SetParameter(int mode, ConventionInfo conventionInfo, string roomId = null)
		{
			var param = new DeckConventionInfoTaskParam();
			param.mode = mode;
			param.tournament_id = conventionInfo.Id.ToString();
			param.room_id = roomId ?? string.Empty;
			Params = param;
			_tournamentId = param.tournament_id;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultNo.Normal)
			{
				return result;
			}

			DeckList = new ConventionDeckList(ResponseData["data"]["user_deck_list"], _tournamentId);
			return result;
		}
	}
}
