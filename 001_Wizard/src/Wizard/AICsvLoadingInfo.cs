/*
 * Immutable holder for three integer IDs, which are set once in the constructor and read through
 * properties with private setters.
 */
namespace Wizard
{
	public class AICsvLoadingInfo
	{
		public AICsvLoadingInfo( int deckId, int styleId, int emoteId )
		{
			DeckId	 = deckId;
			StyleId	 = styleId;
			EmoteId	 = emoteId;
		}

		/// <summary>デッキID</summary>
		public int DeckId { get; private set; }

		/// <summary>プレイスタイルID</summary>
		public int StyleId { get; private set; }

		/// <summary>感情表現ID</summary>
		public int EmoteId { get; private set; }
	}
}
