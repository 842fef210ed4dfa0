using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// A row of page icons, centred, the current page's lit and the others dimmed.
	/// </summary>
	public class PageIcons : MonoBehaviour
	{
		private const float INACTIVE_ALPHA = 0.4f;

		[SerializeField]
		private UISprite _iconOriginal;

		private readonly List<UISprite> _icons = new List<UISprite>();

		/// <summary>
		/// Lays out one icon per page, iconSize wide, interval apart centre to centre.
		/// </summary>
		public void Init(int pageNum, int iconSize, int interval)
		{
			foreach (var icon in _icons)
			{
				Destroy(icon.gameObject);
			}
			_icons.Clear();
			if (_iconOriginal == null)
			{
				return;
			}
			_iconOriginal.gameObject.SetActive(false);
			float left = -(pageNum - 1) * interval / 2f;
			for (int i = 0; i < pageNum; i++)
			{
				var icon = NGUITools.AddChild(gameObject, _iconOriginal.gameObject).GetComponent<UISprite>();
				icon.width = iconSize;
				icon.height = iconSize;
				icon.transform.localPosition = new Vector3(left + i * interval, 0f, 0f);
				icon.gameObject.SetActive(true);
				_icons.Add(icon);
			}
		}

		/// <summary>
		/// Pages count from 1.
		/// </summary>
		public void SetActivePageNo(int pageNo)
		{
			for (int i = 0; i < _icons.Count; i++)
			{
				_icons[i].alpha = i + 1 == pageNo ? 1f : INACTIVE_ALPHA;
			}
		}
	}
}
