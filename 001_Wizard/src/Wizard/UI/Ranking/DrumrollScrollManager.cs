using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.UI.Ranking
{
	/// <summary>
	/// ドラムロール (縦に並べて1つを選ぶメニュー)
	/// The items are stacked from the top; tapping one selects it, and the start item is selected
	/// once the items are laid out.
	/// </summary>
	public class DrumrollScrollManager : MonoBehaviour
	{
		[SerializeField]
		private UIGrid _grid;
		[SerializeField]
		private UIScrollView _scrollView;

		public IEnumerator CreateDrumrollScroll_Coroutine(List<GameObject> items, int startIndex, Action<int> onSelect)
		{
			for (int i = 0; i < items.Count; i++)
			{
				int index = i;
				items[i].transform.SetParent(_grid.transform, false);
				UIEventListener.Get(items[i]).onClick = obj => onSelect(index);
			}
			_grid.Reposition();

			// レイアウトが済むのを待つ
			yield return null;

			_scrollView.ResetPosition();
			if (0 <= startIndex && startIndex < items.Count)
			{
				onSelect(startIndex);
			}
		}
	}
}
