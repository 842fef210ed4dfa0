/*
 * Draws one mark per page by cloning a hidden template mark, then lights the mark whose 1-based
 * position equals the page. Init rebuilds the marks from scratch and must run before
 * UpdateIndicator, which only restyles the marks that exist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// One mark per page under a paged view, the current page's lit. Pages count from 1.
	/// </summary>
	public class UIPageIndicator : MonoBehaviour
	{
		[SerializeField]
		private UIGrid _grid;

		[SerializeField]
		private UISprite _markOriginal;

		[SerializeField]
		private string _currentSpriteName = "page_indicator_on";

		[SerializeField]
		private string _otherSpriteName = "page_indicator_off";

		private readonly List<UISprite> _marks = new List<UISprite>();

		public void Init(int pageCount, int currentPage = 1)
		{
			foreach (var mark in _marks)
			{
				Destroy(mark.gameObject);
			}
			_marks.Clear();
			if (_markOriginal != null)
			{
				_markOriginal.gameObject.SetActive(false);
				// Clones go under the grid when one is set, else under this object.
				var parent = _grid != null ? _grid.gameObject : gameObject;
				for (int i = 0; i < pageCount; i++)
				{
					var mark = NGUITools.AddChild(parent, _markOriginal.gameObject).GetComponent<UISprite>();
					mark.gameObject.SetActive(true);
					_marks.Add(mark);
				}
			}
			// A single page needs no indicator.
			gameObject.SetActive(pageCount > 1);
			if (_grid != null)
			{
				_grid.Reposition();
			}
			UpdateIndicator(currentPage);
		}

		public void UpdateIndicator(int page)
		{
			for (int i = 0; i < _marks.Count; i++)
			{
				// Mark i stands for page i+1, e.g. page 2 lights the second mark; a page outside
				// 1..count lights none.
				_marks[i].spriteName = i + 1 == page ? _currentSpriteName : _otherSpriteName;
			}
		}
	}
}
