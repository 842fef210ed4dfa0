/*
 * Base of screens where cards move between a paged list and a selection area, through a
 * CardBundleControllerBase that the derived screen sets up. InitializeBase, SetupEffect,
 * SetupState and SetupSimpleDetail prepare the parts. Clicks on list cards insert and clicks on
 * selection cards remove; both are ignored until OnFinishFadeIn and while IsLoading is set. The
 * filter dialog rewrites the bundle's filter and reloads from the first page, and onClose releases
 * loaded assets and destroys every card object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Wizard.DeckCardEdit
{
	/// <summary>
	/// カードを選ぶ画面(デッキ編集、分解)の基底。上の一覧(ページ送り)のカードを押すと選択枠に入れ、
	/// 選択枠のカードを押すと外す。絞り込みの画面、カードの簡単な詳細、選ぶ時の演出を持つ。
	/// </summary>
	public abstract class CardSelectListUIBase : UIBase
	{
		/// <summary>カードを引いて動かす操作の状態</summary>
		public class StateCardDrag
		{
			/// <summary>メンテナンス中のカードも動かせるか</summary>
			public bool IsDraggableMaintenance;
		}

		/// <summary>選択枠の編集の状態</summary>
		public class StateEdit
		{
			/// <summary>
			/// The scroll view holding the selection area.
			/// </summary>
			private readonly UIScrollView _scrollView;

			public StateEdit(UIScrollView scrollView)
			{
				_scrollView = scrollView;
			}

			/// <summary>選択枠を先頭まで戻す</summary>
			public void ResetScroll()
			{
				_scrollView.ResetPosition();
			}
		}

		private const string SELECT_EFFECT_NAME = "ef_card_select";

		[SerializeField] protected Transform _parentSelectionObj;
		[SerializeField] protected Transform m_parentPagingObj;
		[SerializeField] protected UITexture m_sleeveOriginal;
		[SerializeField] protected GameObject m_cardInfoOriginal;
		[SerializeField] protected UILabel _redetherNum;
		[SerializeField] protected FilterController _selectCardFilter;
		[SerializeField] protected FilterController _pagingFilter;
		[SerializeField] private UIScrollView _selectionScrollView;

		protected CardBundleControllerBase _cardBundle;
		protected StateCardDrag _stateCardDrag = new StateCardDrag();
		protected StateEdit _stateEdit;
		protected List<string> _resourcePathList = new List<string>();
		/// <summary>スポットカードを選べるか</summary>
		protected bool _isSelectableSpotCard = true;
		/// <summary>同じカードを上限まで選べるか</summary>
		protected bool _enableSelectSameKindCardNum = true;
		/// <summary>ページ送りの動きが終わったか(終わるまで操作を受けない)</summary>
		protected bool _isSlideEnd;

		private SimpleCardDetail _simpleDetail;
		private GameObject _selectEffect;

		public bool IsLoading { get; protected set; }
		public bool IsSetup { get; protected set; }

		/// <summary>選んだカード</summary>
		public CachingCardBundle SelectionAreaList
		{
			get { return _cardBundle.SelectionAreaList; }
		}

		/// <summary>部品を揃える(プレハブに無いものはここで作る)。formatのカードを選ぶ</summary>
		protected void InitializeBase(Format format)
		{
			// Only _parentSelectionObj is checked. When it is missing, every serialized part is
			// replaced by a new empty child, and the sleeve and info originals start hidden.
			if (_parentSelectionObj == null)
			{
				_selectionScrollView = NGUITools.AddChild(gameObject).AddComponent<UIScrollView>();
				_parentSelectionObj = NGUITools.AddChild(_selectionScrollView.gameObject).transform;
				m_parentPagingObj = NGUITools.AddChild(gameObject).transform;
				m_sleeveOriginal = NGUITools.AddChild(gameObject).AddComponent<UITexture>();
				m_cardInfoOriginal = NGUITools.AddChild(gameObject);
				_redetherNum = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
				_selectCardFilter = NGUITools.AddChild(gameObject).AddComponent<FilterController>();
				_pagingFilter = NGUITools.AddChild(gameObject).AddComponent<FilterController>();
				m_sleeveOriginal.gameObject.SetActive(false);
				m_cardInfoOriginal.SetActive(false);
			}
			_stateEdit = new StateEdit(_selectionScrollView);
			// Set again on each initialization, so a reused screen waits for its fade-in again.
			_isSlideEnd = false;
		}

		/// <summary>画面ごとの設定(同じカードの上限を守るか)を、作ったカードの束に渡す</summary>
		public override void onFirstStart()
		{
			// _cardBundle must exist before the first start, since its limit setting is copied
			// from this screen here.
			_cardBundle.IsSameKindCardNumLimited = _enableSelectSameKindCardNum;
			base.onFirstStart();
		}

		/// <summary>選ぶ時の演出に使うアセット</summary>
		protected List<string> GetEffectAssetPathList()
		{
			return new List<string> { Toolbox.ResourcesManager.GetAssetTypePath(SELECT_EFFECT_NAME, ResourcesManager.AssetLoadPathType.Effect2D, false) };
		}

		/// <summary>読み込んだ演出を置く。置いたらonEnd</summary>
		protected void SetupEffect(Action onEnd)
		{
			GameObject prefab = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(SELECT_EFFECT_NAME, ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject;
			// Without the prefab an empty child is made, so _selectEffect is never null for the
			// click handler.
			_selectEffect = prefab != null ? NGUITools.AddChild(gameObject, prefab) : NGUITools.AddChild(gameObject);
			_selectEffect.SetActive(false);
			onEnd.Call();
		}

		/// <summary>一覧と選択枠のカードを押した時の処理を付ける</summary>
		protected void SetupState()
		{
			// Cards made later get their click handler when created; the loop below covers list
			// cards already arranged, since cached objects are never created again.
			_cardBundle.PagingList.OnCreateCard += card =>
			{
				UIEventListener.Get(card.CardObj).onClick = go => OnClickPagingCard(card);
			};
			_cardBundle.SelectionAreaList.OnCreateCard += card =>
			{
				UIEventListener.Get(card.CardObj).onClick = go => OnClickSelectionCard(card);
			};
			foreach (CardObject card in _cardBundle.PagingList.CardList)
			{
				UIEventListener.Get(card.CardObj).onClick = go => OnClickPagingCard(card);
			}
		}

		/// <summary>カードの簡単な詳細の窓を作る</summary>
		protected void SetupSimpleDetail()
		{
			if (_simpleDetail == null)
			{
				_simpleDetail = NGUITools.AddChild(gameObject).AddComponent<SimpleCardDetail>();
				_simpleDetail.ActiveCraftPanel(false);
			}
		}

		protected void HideDetail()
		{
			if (_simpleDetail != null)
			{
				_simpleDetail.HideDetail();
			}
		}

		private void OnClickPagingCard(CardObject card)
		{
			if (!_isSlideEnd || IsLoading)
			{
				return;
			}
			// The sound and the select effect play only when the card went in; a refused insert
			// returns -1.
			if (InsertToSelectionArea(card) >= 0)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DECK_CARD_MOVE_IN);
				// The effect appears at the clicked card's position.
				_selectEffect.transform.position = card.CardObj.transform.position;
				_selectEffect.SetActive(true);
			}
		}

		private void OnClickSelectionCard(CardObject card)
		{
			if (!_isSlideEnd || IsLoading)
			{
				return;
			}
			if (RemoveFromSelectionArea(card) >= 0)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DECK_CARD_MOVE_OUT);
			}
		}

		public virtual int InsertToSelectionArea(CardObject card)
		{
			int index = _cardBundle.InsertToSelectionArea(card);
			// The selection scroll resets on every attempt, whether or not the card went in.
			_stateEdit.ResetScroll();
			return index;
		}

		public virtual int RemoveFromSelectionArea(CardObject card)
		{
			return _cardBundle.RemoveFromSelectionArea(card);
		}

		/// <summary>一覧のカードの表示を今の所持と選択に合わせる</summary>
		protected virtual void AccordCardInfo()
		{
			_cardBundle.UpdateAllCardInfo();
		}

		/// <summary>今のページのカードを並べ直す</summary>
		protected void FetchPagingCard()
		{
			_cardBundle.LoadPagingCard(_cardBundle.CurrentPage, false);
		}

		/// <summary>絞り込みの画面を出し、閉じたら条件を一覧に当てはめる</summary>
		protected void ShowFilterMenu(FilterController filter, string title)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetSize(DialogBase.Size.XL);
			dialog.SetTitleLabel(title);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			// The filter object is moved into the dialog, so its old parent is kept to put it back
			// on close.
			Transform holder = filter.transform.parent;
			dialog.SetObj(filter.gameObject);
			filter.Show();
			dialog.OnClose = () =>
			{
				filter.Hide();
				filter.transform.parent = holder;
				// Assigning the parameter clears the cached ID list, so the reload below queries
				// again from page 0.
				_cardBundle.FilterParameter = filter.GetFilterParameter(_cardBundle.FilterParameter);
				_cardBundle.CurrentPage = 0;
				FetchPagingCard();
			};
		}

		/// <summary>画面が現れ終わったら操作を受ける</summary>
		protected void OnFinishFadeIn()
		{
			_isSlideEnd = true;
		}

		protected override void onClose()
		{
			// The paths are released as one group and the list is replaced, so a second close
			// releases nothing.
			if (_resourcePathList.Count > 0)
			{
				Toolbox.ResourcesManager.RemoveAssetGroup(_resourcePathList);
				_resourcePathList = new List<string>();
			}
			if (_cardBundle != null)
			{
				// Destroying both bundles' cached objects clears their caches, so a reopened
				// screen builds the cards again.
				_cardBundle.PagingList.DestroyAll();
				_cardBundle.SelectionAreaList.DestroyAll();
			}
			IsSetup = false;
			base.onClose();
		}
	}
}
