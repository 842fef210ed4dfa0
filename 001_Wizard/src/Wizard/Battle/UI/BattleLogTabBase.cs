/*
 * Shared base for the battle log tabs. It holds the NGUI panel, scroll view and grid that
 * subclasses use, and gives them helpers to toggle all log items, record the scroll view's
 * top-aligned y once, pin overflowing content to the bottom and renumber items for a numeric sort.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
	public abstract class BattleLogTabBase : MonoBehaviour
	{
		[SerializeField]
		public GameObject BattleWindow;
		[SerializeField]
		public UIPanel MainPanel;
		[SerializeField]
		public UILabel MainPanelTitle;
		[SerializeField]
		public UIScrollView ScrollView;
		[SerializeField]
		public UIGrid LogGrid;
		[SerializeField]
		protected UISprite _lowerLine;
		public float _posYDefault;
		protected bool _isPosYDefaultCached;

		public abstract void Show();

		/// <summary>
		/// Only children whose active state differs from isActive are toggled.
		/// </summary>
		public void SetActiveLogItemAll(bool isActive) {
			for (int i = 0, max = LogGrid.transform.childCount; i < max; i++) {
				var childObject = LogGrid.transform.GetChild(i).gameObject;
				if (childObject.activeSelf != isActive) {
					childObject.SetActive(isActive);
				}
			}
		}

		/// <summary>
		/// Switches to a top pivot just long enough to reset and read the y, then restores the
		/// original pivot, so only the cached value changes.
		/// </summary>
		protected void CachePosY() {
			var defaultPivot = ScrollView.contentPivot;
			ScrollView.contentPivot = UIWidget.Pivot.Top;
			ScrollView.ResetPosition();
			_posYDefault = ScrollView.transform.localPosition.y;
			_isPosYDefaultCached = true;
			ScrollView.contentPivot = defaultPivot;
		}

		protected void ScrollBottom() {
			LogGrid.Reposition();
			ScrollView.InvalidateBounds();
			// Bounds are refreshed first so shouldMoveVertically reflects the repositioned grid:
			// overflowing content aligns to the bottom, short content stays at the top.
			ScrollView.contentPivot = ScrollView.shouldMoveVertically ? UIWidget.Pivot.Bottom : UIWidget.Pivot.Top;
			ScrollView.ResetPosition();
		}

		public virtual void SortLogItem() {
			for (int i = 0, max = LogGrid.transform.childCount; i < max; i++) {
				// Names children 1..n in hierarchy order (three children become "1", "2", "3"), so
				// a numeric name sort keeps that order.
				LogGrid.transform.GetChild(i).gameObject.name = (i + 1).ToString();
			}
			LogGrid.Reposition();
		}
	}
}
