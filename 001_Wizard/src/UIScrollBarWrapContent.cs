using UnityEngine;

/// <summary>
/// A scroll bar for a list drawn by a UIWrapContent, which reuses a few rows for all the items:
/// the bar stands for all the items (minIndex to maxIndex), not for the rows present. Its size is
/// the share of the list the panel shows and its value how far the panel has scrolled.
/// </summary>
public class UIScrollBarWrapContent : MonoBehaviour
{
	public UIWrapContent m_WrapContents;

	private UIScrollBar _scrollBar;

	private UIPanel _panel;

	private void Update()
	{
		if (m_WrapContents == null)
		{
			return;
		}
		if (_scrollBar == null)
		{
			_scrollBar = GetComponent<UIScrollBar>();
		}
		if (_panel == null)
		{
			_panel = NGUITools.FindInParents<UIPanel>(m_WrapContents.gameObject);
		}
		if (_scrollBar == null || _panel == null)
		{
			return;
		}
		float contentSize = m_WrapContents.itemSize * (Mathf.Abs(m_WrapContents.maxIndex - m_WrapContents.minIndex) + 1);
		float viewSize = _panel.height;
		if (contentSize <= viewSize || contentSize <= 0f)
		{
			_scrollBar.barSize = 1f;
			_scrollBar.value = 0f;
			return;
		}
		_scrollBar.barSize = viewSize / contentSize;
		// Scrolling down moves the clip region down, so the offset grows negative.
		_scrollBar.value = Mathf.Clamp01(-_panel.clipOffset.y / (contentSize - viewSize));
	}
}
