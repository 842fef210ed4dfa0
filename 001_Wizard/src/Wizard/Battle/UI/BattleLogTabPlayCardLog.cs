/*
 * Play card log tab that adds a per-type play counter to the card log, reusing the base Show steps
 * before setting its own title.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class BattleLogTabPlayCardLog : BattleLogTabCardLog
	{
		[SerializeField]
		private BattleLogTabPlayCardCounter _cardCounter;

		public override void Show() {
			base.Show();
			MainPanelTitle.text = Data.SystemText.Get("Battle_0500");
		}

		public override void OnAddItem(BattleCardBase card) {
			// _firstAddItem is read before the base call clears it, so the counter is attached to
			// the grid only on the first card.
			var skip = _firstAddItem;
			base.OnAddItem(card);
			if (skip) {
				_cardCounter.gameObject.SetActive(true);
				_cardCounter.transform.SetParent(LogGrid.transform);
				SortLogItem();
				ScrollView.ResetPosition();
			}

			if (card.IsUnit) {
				_cardCounter.AddUnitCount();
			} else if (card.IsSpell) {
				_cardCounter.AddSpellCount();
			}

			// Field is checked apart from unit and spell, so a card that is both a spell and a
			// field raises two counts.
			if (card.IsField) {
				_cardCounter.AddFieldCount();
			}
		}
	}
}
