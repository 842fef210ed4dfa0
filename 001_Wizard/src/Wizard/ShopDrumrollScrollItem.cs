/*
 * Shows one drumroll entry: it takes its texture and the new and prerelease marks from a
 * DrumrollItem, and its badge is shown only through SetActiveBadge.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>ショップのドラムロールの項目1つ。画像と、NEW・先行販売・購入可能の印を出す</summary>
	public class ShopDrumrollScrollItem : MonoBehaviour
	{
		[SerializeField] private UITexture _texture;
		[SerializeField] private GameObject _newMark;
		[SerializeField] private GameObject _prereleaseMark;
		[SerializeField] private GameObject _badge;

		private void Awake()
		{
			// When the component is added at runtime with no serialized references, bare child
			// objects stand in for the texture and the three marks.
			if (_texture == null)
			{
				_texture = NGUITools.AddChild(gameObject).AddComponent<UITexture>();
				_newMark = NGUITools.AddChild(gameObject);
				_prereleaseMark = NGUITools.AddChild(gameObject);
				_badge = NGUITools.AddChild(gameObject);
			}
			// The badge starts hidden, and Setup leaves it alone.
			_badge.SetActive(false);
		}

		public void Setup(ShopDrumrollScrollManager.DrumrollItem item)
		{
			_texture.mainTexture = item.Texture;
			_newMark.SetActive(item.IsNew);
			_prereleaseMark.SetActive(item.IsPrerelease);
		}

		/// <summary>購入できる(チケットを持っている)印</summary>
		public void SetActiveBadge(bool isActive)
		{
			_badge.SetActive(isActive);
		}
	}
}
