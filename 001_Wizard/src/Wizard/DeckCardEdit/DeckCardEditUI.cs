/*
 * Deck editing screen built on the card-select list base. Callers set static state with
 * SetDeckEditParameter before the scene opens, which supplies the deck, its convention deck list
 * and the title. onFirstStart builds the format behaviour and card bundle, then onOpen runs Setup,
 * which loads effect assets and fills the selection area with the deck's cards. Each insert or
 * remove reports the new deck count through OnChangeDeckCardNum. On leaving, IsGetOutOfScene
 * writes the selection back into the deck and saves it, holding the exit while a save request is
 * pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard.RoomMatch;

namespace Wizard.DeckCardEdit
{
	/// <summary>
	/// デッキ編集の画面。編集するデッキ(SetDeckEditParameterで渡す)のカードを選択枠(デッキ)に置き、
	/// 一覧のカードを押して入れ、デッキのカードを押して外す。戻る時にデッキを保存する。
	/// </summary>
	public class DeckCardEditUI : CardSelectListUIBase
	{
		/// <summary>
		/// Upper bound in seconds on the wait between adding successive cards in
		/// SetAllDeckCardsCoroutine.
		/// </summary>
		private const float CARD_ROTATE_INTERVAL = 0.05f;

		/// <summary>
		/// Static so the deck can be set before the scene instance exists; onFirstStart, Setup and
		/// IsGetOutOfScene read it.
		/// </summary>
		private static DeckData s_deck;
		private static ConventionDeckList s_conventionDeckList;
		private static string s_deckName;

		/// <summary>編集するデッキ</summary>
		public static DeckData EditDeck
		{
			get { return s_deck; }
		}

		/// <summary>編集しているデッキの番号</summary>
		public static int CurrentDeckId;

		private IFormatBehavior _formatBehavior;
		private bool _isSaving;
		private bool _isSliding;

		/// <summary>バトルのデッキ選択から来て、編集の後にバトルへ戻るか</summary>
		public bool IsBattleRetry { get; set; }

		/// <summary>デッキのカードの枚数が変わった時</summary>
		public event Action<int> OnChangeDeckCardNum;

		/// <summary>カードを出し入れできる状態か</summary>
		public bool IsEditState
		{
			get { return IsSetup && !IsLoading && !_isSaving; }
		}

		/// <summary>カードを並べている(回している)途中か</summary>
		public bool IsSliding
		{
			// True while the coroutine is adding cards or while the selection area's rotate
			// animation has not ended.
			get { return _isSliding || !SelectionAreaList.IsEndRotateAnimation(); }
		}

		/// <summary>編集するデッキを渡す(大会のデッキは大会のデッキ一覧も)</summary>
		public static void SetDeckEditParameter(DeckData deck, ConventionDeckList conventionDeckList)
		{
			s_deck = deck;
			s_conventionDeckList = conventionDeckList;
			// A null deck clears the title name and sets CurrentDeckId to 0.
			s_deckName = deck != null ? deck.GetDeckName() : null;
			CurrentDeckId = deck != null ? deck.GetDeckID() : 0;
		}

		/// <summary>構築済みデッキを買った後、そのカードを空きデッキに入れて編集する</summary>
		public static void SetBuildDeckEditParameter(DeckData buildDeck, string deckName, DeckData emptyDeck)
		{
			emptyDeck.SetDeckClassID(buildDeck.GetDeckClassID());
			emptyDeck.SetDeckSleeveID(buildDeck.GetDeckSleeveID());
			// A new list is built so the empty deck does not share the bought deck's card list.
			emptyDeck.SetCardIdList(new List<int>(buildDeck.GetCardIdList()));
			SetDeckEditParameter(emptyDeck, null);
			// Set after SetDeckEditParameter, because that call overwrites s_deckName with the
			// empty deck's name.
			s_deckName = deckName;
		}

		public override void onFirstStart()
		{
			// Without a deck, the screen uses the currently selected format.
			Format format = s_deck != null ? s_deck.Format : Data.CurrentFormat;
			_formatBehavior = FormatBehaviorManager.Create(format, s_conventionDeckList);
			InitializeBase(format);
			_cardBundle = new CardBundleController(_parentSelectionObj, m_parentPagingObj, m_sleeveOriginal, m_cardInfoOriginal, _formatBehavior, true, _isSelectableSpotCard, false);
			_cardBundle.FilterParameter = new UIBase_CardManager.FilterParameter { Own = 1, Craftable = 1 };
			UIManager.GetInstance().CreateTopBar(gameObject, s_deckName ?? string.Empty, _formatBehavior.DeckEditBackScene, false, null);
			base.onFirstStart();
		}

		protected override void onOpen()
		{
			base.onOpen();
			StartCoroutine(Setup());
		}

		private IEnumerator Setup()
		{
			IsLoading = true;
			_resourcePathList = GetEffectAssetPathList();
			yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_resourcePathList, null, true));
			bool isEffectSetupEnd = false;
			// SetupEffect reports completion by callback, so the loop checks the flag once per
			// frame until it is set.
			SetupEffect(() => isEffectSetupEnd = true);
			while (!isEffectSetupEnd)
			{
				yield return null;
			}
			SetupState();
			SetupSimpleDetail();
			HideDetail();
			FetchPagingCard();
			_cardBundle.Deck = s_deck;
			if (s_deck != null)
			{
				// A rotateDelayMax of 0 makes the wait 0, so all cards are added without yielding.
				SetAllDeckCards(s_deck.GetCardIdList(), null, 0f);
			}
			// Together with clearing IsLoading, this makes IsEditState true.
			IsSetup = true;
			IsLoading = false;
			UIManager.GetInstance().OnReadyViewScene(true, OnFinishFadeIn);
		}

		/// <summary>デッキの選択枠</summary>
		public CachingCardBundle GetDeckCardBundle()
		{
			return SelectionAreaList;
		}

		public override int InsertToSelectionArea(CardObject card)
		{
			int index = base.InsertToSelectionArea(card);
			NotifyDeckCardNum();
			return index;
		}

		public override int RemoveFromSelectionArea(CardObject card)
		{
			int index = base.RemoveFromSelectionArea(card);
			NotifyDeckCardNum();
			return index;
		}

		private void NotifyDeckCardNum()
		{
			if (OnChangeDeckCardNum != null)
			{
				OnChangeDeckCardNum(SelectionAreaList.CountSum);
			}
		}

		/// <summary>デッキのカードを全て外す</summary>
		public void RemoveAllDeckCards()
		{
			// ToList takes a snapshot, so the loop does not depend on CardList staying unchanged
			// while cards are removed.
			foreach (CardObject card in SelectionAreaList.CardList.ToList())
			{
				// Removes one copy per call until none remain, or until removal returns a negative
				// index.
				while (card.TotalCardNum > 0 && _cardBundle.RemoveFromSelectionArea(card) >= 0)
				{
				}
			}
			AccordCardInfo();
			NotifyDeckCardNum();
		}

		/// <summary>デッキをcardIdsのカードにする。少しずつ間をあけて並べ、並べ終えたらonFinish</summary>
		public void SetAllDeckCards(List<int> cardIds, Action onFinish, float rotateDelayMax)
		{
			// The list is copied before the coroutine starts adding cards.
			StartCoroutine(SetAllDeckCardsCoroutine(new List<int>(cardIds), onFinish, rotateDelayMax));
		}

		private IEnumerator SetAllDeckCardsCoroutine(List<int> cardIds, Action onFinish, float rotateDelayMax)
		{
			_isSliding = true;
			RemoveAllDeckCards();
			// Spreads the adds over at most rotateDelayMax seconds, capped at 0.05 s per card. For
			// example, 40 cards with rotateDelayMax 1 gives min(0.05, 0.025) = 0.025 s, while
			// rotateDelayMax 4 gives 0.05 s.
			float wait = cardIds.Count > 0 ? Mathf.Min(CARD_ROTATE_INTERVAL, rotateDelayMax / cardIds.Count) : 0f;
			foreach (int cardId in cardIds)
			{
				SelectionAreaList.Add(cardId);
				if (wait > 0f)
				{
					yield return new WaitForSeconds(wait);
				}
			}
			_isSliding = false;
			AccordCardInfo();
			NotifyDeckCardNum();
			onFinish.Call();
		}

		/// <summary>画面を出る前にデッキを保存する。保存が終わったらbackupExecで出る</summary>
		public override bool IsGetOutOfScene(Action backupExec)
		{
			if (s_deck == null || _isSaving)
			{
				// With no deck, nothing is saved and the exit goes ahead; while a save is pending,
				// the exit is refused.
				return !_isSaving;
			}
			// Expands each entry into TotalCardNum copies of its id; a card held three times
			// contributes three ids.
			List<int> cardIds = SelectionAreaList.CardList.SelectMany(card => Enumerable.Repeat(card.ids, card.TotalCardNum)).ToList();
			s_deck.SetCardIdList(cardIds);
			if (_formatBehavior.DeckSaveFunc != null)
			{
				_formatBehavior.DeckSaveFunc((CardBundleController)_cardBundle);
				// Formats with their own save function exit at once, without the request below.
				return true;
			}
			// Blocks both editing (through IsEditState) and further exits until the request ends.
			// On success, backupExec performs the exit; on either failure callback only the flag
			// is cleared, so the screen stays open.
			_isSaving = true;
			DeckUpdateTask task = GameMgr.GetIns().GetDeckUpdateTask();
			task.SetParameter(s_deck.GetDeckID(), s_deck.GetDeckClassID(), s_deck.GetRawSkinId(), s_deck.GetDeckSleeveID(), s_deck.GetDeckName(), false, cardIds.ToArray(), s_deck.Format);
			StartCoroutine(Toolbox.NetworkManager.Connect(task, result =>
			{
				_isSaving = false;
				backupExec.Call();
			}, result => _isSaving = false, code => _isSaving = false));
			// False tells the caller not to leave yet; the exit happens later through backupExec.
			return false;
		}
	}
}
