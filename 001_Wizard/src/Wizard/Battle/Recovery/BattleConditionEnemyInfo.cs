using LitJson;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// The starting condition of the opponent: also the AI's deck, style and emote.
	/// </summary>
	public class BattleConditionEnemyInfo : BattleConditionPlayerInfo
	{
		public BattleConditionEnemyInfo(JsonData jsonData, bool useDefaultInPlayCardValue) : base(jsonData, useDefaultInPlayCardValue)
		{
			AIDeckId = GetInt(jsonData, "ai_deck_id");
			AIStyleId = GetInt(jsonData, "ai_style_id");
			AIEmoteId = GetInt(jsonData, "ai_emote_id");
		}

		public int? AIDeckId { get; private set; }
		public int? AIStyleId { get; private set; }
		public int? AIEmoteId { get; private set; }
	}
}
