/*
 * Shows one item of FilteringImageSelection. SetItemData shows the name, the NEW mark and the
 * _fetchPath texture, and tints unselectable items gray. SetSelect toggles the selection mark.
 * Awake creates the child objects when they are not set, and starts with the mark hidden.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>画像選択(絞り込み付き)の項目1つ。画像、名前、NEWと選択中の印を出す</summary>
	public class FilteringImageSelectionItem : MonoBehaviour
	{
		[SerializeField] protected UITexture _texture;
		[SerializeField] private UILabel _nameLabel;
		[SerializeField] private GameObject _newMark;
		[SerializeField] private GameObject _selectMark;

		/// <summary>出している項目</summary>
		public FilteringImageSelection.ItemData Data { get; private set; }

		protected virtual void Awake()
		{
			if (_texture == null)
			{
				_texture = NGUITools.AddChild(gameObject).AddComponent<UITexture>();
				_nameLabel = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
				_newMark = NGUITools.AddChild(gameObject);
				_selectMark = NGUITools.AddChild(gameObject);
			}
			_selectMark.SetActive(false);
		}

		public void SetItemData(FilteringImageSelection.ItemData data)
		{
			Data = data;
			_nameLabel.text = data._name;
			_newMark.SetActive(data.IsNew);
			// An empty _fetchPath leaves the texture null.
			Texture texture = string.IsNullOrEmpty(data._fetchPath) ? null : Cute.Toolbox.ResourcesManager.LoadObject<Texture>(data._fetchPath);
			SetTexture(texture);
			_texture.color = data._isSelectable ? Color.white : Color.gray;
		}

		public virtual void SetTexture(Texture texture)
		{
			// Virtual, so subclasses may show the texture differently.
			if (_texture != null)
			{
				_texture.mainTexture = texture;
			}
		}

		public void SetSelect(bool isSelect)
		{
			_selectMark.SetActive(isSelect);
		}
	}
}
