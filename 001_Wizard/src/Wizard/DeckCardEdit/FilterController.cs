/*
 * Holds the favourite and not-favourite toggles and the word input that narrow the card list, and
 * raises OnValidate when a toggle changes or a word is submitted. GetFilterParameter lays these
 * controls over a given parameter. A hidden control does not restrict: a hidden toggle sets its
 * favourite bit, and a hidden word input keeps the given word.
 */
using System;
using UnityEngine;

namespace Wizard.DeckCardEdit
{
	/// <summary>
	/// カードの絞り込みの画面。お気に入りの状態と名前の言葉で絞り、選び直したらOnValidateで知らせる。
	/// </summary>
	public class FilterController : MonoBehaviour
	{
		[SerializeField] private UIToggle _favoriteToggle;
		[SerializeField] private UIToggle _notFavoriteToggle;
		[SerializeField] private UIInput _wordInput;

		/// <summary>絞り込みが変わった時</summary>
		public event Action OnValidate;

		private void Awake()
		{
			// Without serialized references, the three controls are created as children so the
			// event hookups below and the later methods always have them.
			if (_favoriteToggle == null)
			{
				_favoriteToggle = NGUITools.AddChild(gameObject).AddComponent<UIToggle>();
				_notFavoriteToggle = NGUITools.AddChild(gameObject).AddComponent<UIToggle>();
				_wordInput = NGUITools.AddChild(gameObject).AddComponent<UIInput>();
			}
			EventDelegate.Add(_favoriteToggle.onChange, Validate);
			EventDelegate.Add(_notFavoriteToggle.onChange, Validate);
			EventDelegate.Add(_wordInput.onSubmit, Validate);
		}

		public void Initialize(IFormatBehavior formatBehavior)
		{
			_favoriteToggle.gameObject.SetActive(formatBehavior.IsShowFavoriteFilter);
			_notFavoriteToggle.gameObject.SetActive(formatBehavior.IsShowFavoriteFilter);
		}

		/// <summary>カード一覧の画面で使う(言葉での絞り込みは一覧の画面が持つ)</summary>
		public void InitializeFilterForAllCardList()
		{
			_wordInput.gameObject.SetActive(false);
		}

		/// <summary>分解の画面で使う(お気に入りは分解できないので出さない)</summary>
		public void InitializeForCardDestruct(IFormatBehavior formatBehavior)
		{
			Initialize(formatBehavior);
			_favoriteToggle.gameObject.SetActive(false);
			_notFavoriteToggle.gameObject.SetActive(false);
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		/// <summary>全ての条件を外す</summary>
		public void Reset()
		{
			// Both toggles on sets both favourite bits, which leaves favourites unrestricted.
			_favoriteToggle.value = true;
			_notFavoriteToggle.value = true;
			_wordInput.value = string.Empty;
		}

		/// <summary>この画面の条件をparameterに重ねて返す</summary>
		public UIBase_CardManager.FilterParameter GetFilterParameter(UIBase_CardManager.FilterParameter parameter)
		{
			var result = new UIBase_CardManager.FilterParameter();
			result.Craftable = parameter.Craftable;
			result.Own = parameter.Own;
			// An empty word, or an inactive input, falls back to parameter.Word.
			result.Word = string.IsNullOrEmpty(_wordInput.value) || !_wordInput.gameObject.activeSelf ? parameter.Word : _wordInput.value;
			result.Favorite = 0;
			// Example: favourite on and not-favourite off gives FAVORITE alone; both off gives 0.
			if (_favoriteToggle.value || !_favoriteToggle.gameObject.activeSelf)
			{
				result.Favorite |= UIBase_CardManager.FilterParameter.FavoriteBit.FAVORITE;
			}
			if (_notFavoriteToggle.value || !_notFavoriteToggle.gameObject.activeSelf)
			{
				result.Favorite |= UIBase_CardManager.FilterParameter.FavoriteBit.NOT_FAVORITE;
			}
			return result;
		}

		private void Validate()
		{
			if (OnValidate != null)
			{
				OnValidate();
			}
		}
	}
}
