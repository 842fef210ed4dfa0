/*
 * Card log tab whose grid sorts its children by their names parsed as integers; it resets the
 * scroll position on Show and once more on the first added item.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class BattleLogTabCardLog : BattleLogTabBase
	{
		protected bool _firstAddItem = true;

		protected virtual void Start() {
			LogGrid.sorting = UIGrid.Sorting.Custom;
			LogGrid.onCustomSort = (a, b) => int.Parse(a.gameObject.name).CompareTo(int.Parse(b.gameObject.name));
		}

		public override void Show() {
			MainPanelTitle.text = Data.SystemText.Get("BattleLog_0138");
			_lowerLine.gameObject.SetActive(true);
			SortLogItem();

			ScrollView.ResetPosition();
		}

		public virtual void OnAddItem(BattleCardBase card) {
			if (_firstAddItem) {
				_firstAddItem = false;
				ScrollView.ResetPosition();
			}
		}

		/// <summary>
		/// Unlike the base, this does not rename children, so the numeric names they already carry
		/// set the order.
		/// </summary>
		public override void SortLogItem() {
			LogGrid.Reposition();
		}
	}
}
