using UnityEngine;

namespace Wizard.Battle.UI
{
	public class BattleLogTabBattle : BattleLogTabBase
	{
		private void Start() {
			// Compares a's numeric name against b's numeric name, so every child name must parse
			// as an int or Reposition throws.
			LogGrid.onCustomSort = (a, b) => int.Parse(a.gameObject.name).CompareTo(int.Parse(b.gameObject.name));
		}

		public override void Show() {
			MainPanelTitle.text = Data.SystemText.Get("Battle_0442");
			_lowerLine.gameObject.SetActive(true);
			this.BattleWindow.GetComponent<BattleLogWindow>().SetSwipeEvent();

			SetActiveLogItemAll(true);
			// Caches the default Y only on the first Show.
			if (!_isPosYDefaultCached) {
				CachePosY();
			}
			// Opens at the newest entry, which sits at the bottom of the grid.
			ScrollBottom();
		}
	}
}
