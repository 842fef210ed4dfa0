/*
 * Shows one card's name, cost and stats, and ability text in a window that starts hidden. The
 * window's parts come from inspector references, or are made in code in Awake when no window is
 * assigned. ChangeDetail reads the card from the card master for the given use type, fills the
 * labels and shows the window; HideDetail or a click on the close collider hides it again.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// カードの簡単な詳細の窓。カードの名前、コスト、攻撃力、体力、能力の文を出す。
	/// </summary>
	public class SimpleCardDetail : MonoBehaviour
	{
		[SerializeField] private GameObject _window;
		[SerializeField] private UILabel _nameLabel;
		[SerializeField] private UILabel _paramLabel;
		[SerializeField] private UILabel _skillLabel;
		[SerializeField] private GameObject _craftPanel;
		[SerializeField] private GameObject _closeCollider;

		public bool IsVisible
		{
			get { return _window.activeSelf; }
		}

		private void Awake()
		{
			// Only _window is checked: when it is unassigned, every part is made as a child, and
			// the close collider sits beside the window rather than inside it.
			if (_window == null)
			{
				_window = NGUITools.AddChild(gameObject);
				_nameLabel = NGUITools.AddChild(_window).AddComponent<UILabel>();
				_paramLabel = NGUITools.AddChild(_window).AddComponent<UILabel>();
				_skillLabel = NGUITools.AddChild(_window).AddComponent<UILabel>();
				_craftPanel = NGUITools.AddChild(_window);
				_closeCollider = NGUITools.AddChild(gameObject);
				UIEventListener.Get(_closeCollider).onClick = go => HideDetail();
			}
			// Hidden here so IsVisible is false until ChangeDetail runs.
			_window.SetActive(false);
		}

		public void SetLocalOffset(Vector3 offset)
		{
			_window.transform.localPosition = offset;
		}

		/// <summary>カードの作成・分解の部分を出すか</summary>
		public void ActiveCraftPanel(bool isActive)
		{
			_craftPanel.SetActive(isActive);
		}

		/// <summary>窓の外を押して閉じる当たりを使うか</summary>
		public void ActiveCloseCollider(bool isActive)
		{
			_closeCollider.SetActive(isActive);
		}

		/// <summary>cardIdのカードの詳細を出す</summary>
		public void ChangeDetail(int cardId, CardMaster.UseType useType)
		{
			CardParameter param = CardMaster.GetInstance(useType).GetCardParameterFromId(cardId);
			_nameLabel.text = param.CardName;
			// Only NORMAL characters show "cost atk/life", e.g. cost 2, attack 2, life 3 gives "2
			// 2/3"; any other type shows the cost alone, "2".
			_paramLabel.text = param.CharType == CardBasePrm.CharaType.NORMAL
				? string.Format("{0} {1}/{2}", param.Cost, param.Atk, param.Life)
				: param.Cost.ToString();
			_skillLabel.text = param.SkillDescription;
			_window.SetActive(true);
		}

		public void HideDetail()
		{
			_window.SetActive(false);
		}
	}
}
