/*
 * Deck edit's card list and selection area, with no behavior of its own: the constructor passes
 * every argument to CardBundleControllerBase unchanged.
 */
using UnityEngine;

namespace Wizard.DeckCardEdit
{
	/// <summary>デッキ編集の、カードの一覧とデッキ(選択枠)</summary>
	public class CardBundleController : CardBundleControllerBase
	{
		public CardBundleController(Transform parentDeck, Transform parentPage, UITexture sleeveOriginal, GameObject cardInfoOriginal, IFormatBehavior formatBehavior, bool isIncludingSpotCard, bool isSelectableSpotCard, bool isHideZeroSpotCardNum)
			: base(parentDeck, parentPage, sleeveOriginal, cardInfoOriginal, formatBehavior, isIncludingSpotCard, isSelectableSpotCard, isHideZeroSpotCardNum)
		{
		}
	}
}
