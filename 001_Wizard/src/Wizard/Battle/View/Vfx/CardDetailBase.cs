using System;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The detail of a card in battle, in three panels: a follower's, its evolved side's, and the
	/// panel of any other card. Each panel shows the card's name, class, cost and text.
	/// </summary>
	public class CardDetailBase : MonoBehaviour
	{
		[Serializable]
		public class DetailPanelInfo
		{
			public GameObject _root;
			public UIWidget _bg;
			public UISprite _classBG;
			public UILabel _classLabel;
			public UILabel _nameLabel;
			public UISprite _costSprite;
			public UILabel _costLabel;
			public UITexture _logImage;
			public UILabel _detailLabel;
			public UIScrollView _scrollView;

			/// <summary>
			/// The panel starts with no text, scrolled to its top.
			/// </summary>
			public void Initialize()
			{
				if (_detailLabel != null)
				{
					_detailLabel.text = string.Empty;
				}
				if (_scrollView != null)
				{
					_scrollView.ResetPosition();
				}
			}
		}

		[SerializeField]
		protected DetailPanelInfo _followerPanel = new DetailPanelInfo();

		[SerializeField]
		protected DetailPanelInfo _followerEvoPanel = new DetailPanelInfo();

		[SerializeField]
		protected DetailPanelInfo _nonFollowerPanel = new DetailPanelInfo();

		/// <summary>
		/// The space kept under the evolved side's text for the evolve button.
		/// </summary>
		private const int EVOLUTION_BUTTON_SPACE = 60;

		protected void SetDescLabelText(DetailPanelInfo panelInfo, string text)
		{
			if (panelInfo._detailLabel != null)
			{
				panelInfo._detailLabel.text = text;
			}
			if (panelInfo._scrollView != null)
			{
				panelInfo._scrollView.ResetPosition();
			}
		}

		/// <summary>
		/// A follower's text and its evolved side's; with isShowEvolutionButton the evolved side
		/// leaves room under its text for the button.
		/// </summary>
		protected void SetFollowerDetailLabel(string description, string evolutionDescription, bool isShowEvolutionButton)
		{
			SetDescLabelText(_followerPanel, description);
			SetDescLabelText(_followerEvoPanel, evolutionDescription);
			if (_followerEvoPanel._bg != null && _followerEvoPanel._bg.bottomAnchor != null)
			{
				_followerEvoPanel._bg.bottomAnchor.absolute = isShowEvolutionButton ? -EVOLUTION_BUTTON_SPACE : 0;
			}
		}

		/// <summary>
		/// A tap on a panel's text calls onPressKeyword with the card and the label tapped, to show
		/// the keywords of the text; null takes the taps off.
		/// </summary>
		protected void SetDetailKeywordEvent(Action<BattleCardBase, GameObject> onPressKeyword, BattleCardBase card)
		{
			foreach (var panelInfo in new[] { _followerPanel, _followerEvoPanel, _nonFollowerPanel })
			{
				if (panelInfo._detailLabel == null)
				{
					continue;
				}
				UIEventListener.Get(panelInfo._detailLabel.gameObject).onClick = onPressKeyword == null
					? (UIEventListener.VoidDelegate)null
					: go => onPressKeyword(card, go);
			}
		}
	}
}
