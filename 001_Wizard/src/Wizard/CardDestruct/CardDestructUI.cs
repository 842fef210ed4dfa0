/*
 * Runs the card destruction screen. The player moves owned cards from a paged list into a
 * selection area, sees how much red ether they would hold afterwards, and then confirms in a
 * dialog that destroys the cards. onFirstStart builds the top bar, the destruct-specific card
 * bundle and a hidden card detail view. onOpen refreshes labels and filters, then starts
 * Setup_Coroutine, which waits for the bundle, loads the sleeve and effect assets, and reports the
 * scene as ready. Each insert or removal recomputes the preview total and greys the destruct
 * button while the selection is empty, and a non-empty selection makes leaving the scene go
 * through a confirmation dialog first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.DeckCardEdit;

namespace Wizard.CardDestruct
{
	public class CardDestructUI : CardSelectListUIBase
	{
		private const int TOP_BAR_WIDTH = 294;
		public const int DESTRUCT_CARD_KIND_NUM_MAX = 40;
		/// <summary>
		/// Panel depth given to the confirmation dialog built in ShowDestructCardConfirmView.
		/// </summary>
		private const int DEPTH_CONFIRM_DIALOG = 100;
		
		[SerializeField] private DestructCardConfirmView _prefabDestructCardConfirm;
		[SerializeField] private CardMake _cardMake;
		[SerializeField] private UIButton _destructButton;
		[SerializeField] private UILabel _labelGetRedetherNum;
		[SerializeField] private CardDetailUI _cardDetailPrefab;
		
		/// <summary>
		/// Instance made from _cardDetailPrefab in onFirstStart; it is also passed to
		/// DestructCardConfirmView.Init, so the screen and the confirmation list share one detail
		/// view.
		/// </summary>
		private CardDetailUI _cardDetail;

		private IFormatBehavior _formatBehavior;
		
		/// <summary>
		/// Typed view over the base _cardBundle: the getter casts, so it works only once
		/// onFirstStart has stored a CardDestruct_CardBundleController, and any other type there
		/// would throw InvalidCastException.
		/// </summary>
		private CardDestruct_CardBundleController SelectionAreaCardBundle
		{
			get { return (CardDestruct_CardBundleController)this._cardBundle; }
			set { this._cardBundle = value; }
		}

		public override void onFirstStart()
		{
			UIManager.ChangeViewSceneParam changeParam = new UIManager.ChangeViewSceneParam();
			changeParam.MyPageMenuIndex = 4;
			changeParam.IsCutCardMotion = true;
			
			var title = Data.SystemText.Get("Card_0167");
			TopBar topBar = UIManager.GetInstance().CreateTopBar(this.gameObject, title, UIManager.ViewScene.CardAllList, false, null);
			topBar.SetTitleLabelWidth(TOP_BAR_WIDTH);
			
			this._isSelectableSpotCard = false;
			
			// InitializeBase receives the same Format.Max on the next step, so the base, the
			// bundle, the filters and every card master lookup here share one format behavior.
			this._formatBehavior = FormatBehaviorManager.GetDefaultBehaviour(Format.Max);
			
			base.InitializeBase(Format.Max);
			
			// The three booleans map to isIncludingSpotCard (true), isSelectableSpotCard (false,
			// from the field set above) and isHideZeroSpotCardNum (true) in the bundle's
			// constructor.
			this.SelectionAreaCardBundle = new CardDestruct_CardBundleController(
				this._parentSelectionObj,
				this.m_parentPagingObj, 
				this.m_sleeveOriginal, 
				this.m_cardInfoOriginal,
				this._formatBehavior,
				true,
				this._isSelectableSpotCard,
				true);

			// The detail view is parented under this screen with zero local position and unit
			// scale, then deactivated until a card's details are opened.
			this._cardDetail = GameObject.Instantiate(this._cardDetailPrefab) as CardDetailUI;
			this._cardDetail.transform.parent = this.transform;
			this._cardDetail.transform.localPosition = Vector3.zero;
			this._cardDetail.transform.localScale = Vector3.one;
			this._cardDetail.gameObject.SetActive(false);
			
			this._cardDetail.Initialize(this._cardDetailPrefab.gameObject.layer, CardMaster.UseType.Default);
			this._cardDetail.IsShowFlavorTextButton = true;
			this._cardDetail.IsShowVoiceButton = true;
			this._cardDetail.IsShowEvolutionButton = true;
			this._cardDetail.IsOwnCardNum = true;
			this._cardDetail.IsShowCraftButtons = false;
			this._stateCardDrag.IsDraggableMaintenance = true;

			// 選択したカード１枚から複数枚選択できない
			this._enableSelectSameKindCardNum = false;

			base.onFirstStart();
		}

		protected override void onOpen()
		{
			UIDrawCall.ReleaseInactive();

			base.onOpen();
			
			this.UpdateAfterRedetherNum();

			UIManager.GetInstance().UpdateFooterMenuTexture(UIManager.ViewScene.CardDestruct);

			// Both filters must be initialised here, before Setup_Coroutine reads _pagingFilter's
			// parameters after its first yielded frame.
			this._selectCardFilter.InitializeForCardDestruct(this._formatBehavior);
			this._pagingFilter.InitializeForCardDestruct(this._formatBehavior);
			
			base.StartCoroutine(this.Setup_Coroutine());
		}

		/// <summary>
		/// IsSetup is raised before the first yield, and the steps below run in order: apply the
		/// paging filter to the bundle, wait for it to be ready, download assets, wait for the
		/// effect, then enable tips, button state and detail before OnReadyViewScene.
		/// </summary>
		private IEnumerator Setup_Coroutine()
		{
			this.IsSetup = true;
			yield return null;

			// 構築リスト下部の破壊可能カードリストを作る
			this.SelectionAreaCardBundle.FilterParameter = this._pagingFilter.GetFilterParameter(new UIBase_CardManager.FilterParameter());
			this.SelectionAreaCardBundle.Setup(this._formatBehavior);
			
			// The bundle sets IsReady only inside the handler it hooks to OnCreatePagingCard, so
			// this loop waits until the first page of cards has been created; if that never
			// happens the coroutine stays here.
			while (!this._cardBundle.IsReady)
			{
				yield return null;
			}
			
			// リソース確実にDL
			var sleeveId = 3000011;
			var sleevePath = sleeveId.ToString();
			this._resourcePathList = new List<string>();
			this._resourcePathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleevePath, Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, false));
			this._resourcePathList.AddRange(this.GetEffectAssetPathList());
			// The group download is awaited so that the LoadObject call below and SetupEffect find
			// their assets already present.
			yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(this._resourcePathList, null, true));
			
			// スリーブロード
			this.m_sleeveOriginal.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleevePath, Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, true), true, false);

			// 背景ロード
			var isEffectSetupEnd = false;
			// The callback only flips the local flag; the loop below polls it once per frame.
			this.SetupEffect(() => isEffectSetupEnd = true);

			while (!isEffectSetupEnd)
			{
				yield return null;
			}
			
			// レッドエーテルの現在値
			this._redetherNum.text = PlayerStaticData.UserRedEtherCount.ToString();
			
			UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.CardDestruct);
			this.UpdateDestructBtn();
			this.SetupState();
			
			this.SetupSimpleDetail();
			this.HideDetail();
			
			// Runs last, so the fade-in begins only after the list, assets, effect and detail view
			// are in place.
			UIManager.GetInstance().OnReadyViewScene(true, this.OnFinishFadeIn);
		}
		
		public void OnBtnPushSelectCardFilter()
		{
			this.ShowFilterMenu(this._selectCardFilter, Data.SystemText.Get("Card_0172"));
		}

		public void OnBtnPushOwnFilter()
		{
			this.ShowFilterMenu(this._pagingFilter, Data.SystemText.Get("Card_0021"));
		}
		
		public void OnBtnPushDestruct()
		{
			// Presses are ignored until _isSlideEnd is set.
			if (!this._isSlideEnd)
			{
				return;
			}
			
			this.HideDetail();
			// 確認ビュー表示
			this.ShowDestructCardConfirmView();
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
		}
		
		/// <summary>
		/// The preview total and button state are refreshed after every call, whatever index the
		/// base returns.
		/// </summary>
		public override int InsertToSelectionArea(CardObject card)
		{
			var index = base.InsertToSelectionArea(card);

			this.UpdateAfterRedetherNum();
			this.UpdateDestructBtn();

			return index;
		}

		public override int RemoveFromSelectionArea(CardObject card)
		{
			var index = base.RemoveFromSelectionArea(card);

			this.UpdateAfterRedetherNum();
			this.UpdateDestructBtn();

			return index;
		}

		/// <summary>
		/// Besides the base refresh, this resets the current red ether label from PlayerStaticData,
		/// which OnDestructCard relies on after a destruction.
		/// </summary>
		protected override void AccordCardInfo()
		{
			base.AccordCardInfo();
			
			this.UpdateDestructBtn();
			this.UpdateAfterRedetherNum();
			this._redetherNum.text = PlayerStaticData.UserRedEtherCount.ToString();
		}
		
		/// <summary>
		/// Sums red ether per card id times its count in the selection area, then shows current
		/// ether plus that sum. Example: two copies worth 50 and one worth 200, with 1000 held,
		/// give a sum of 300 and a label of 1300. A sum of 0, as with an empty selection, hides the
		/// label instead.
		/// </summary>
		private void UpdateAfterRedetherNum()
		{
			var dictCardIdNum = this._cardBundle.SelectionAreaList.DictCardIdNum;
			var redEtherSum = 0;

			foreach (var pair in dictCardIdNum)
			{
				var key = pair.Key;
				var value = pair.Value;
				var card = CardMaster.GetInstance(this._formatBehavior.CardMasterUseType).GetCardParameterFromId(key);
				redEtherSum += card.GetRedEther * value;
			}

			if (redEtherSum > 0)
			{
				this._labelGetRedetherNum.gameObject.SetActive(true);
				this._labelGetRedetherNum.text = (redEtherSum + PlayerStaticData.UserRedEtherCount).ToString();
			}
			else
			{
				this._labelGetRedetherNum.gameObject.SetActive(false);
			}
		}
		
		private void UpdateDestructBtn()
		{
			UIManager.SetObjectToGrey(this._destructButton.gameObject, this._cardBundle.SelectionAreaList.CountSum <= 0);
		}

		/// <summary>
		/// Returning false blocks leaving while cards are selected and defers backupExec to the
		/// dialog's first button; with an empty selection the base decides.
		/// </summary>
		public override bool IsGetOutOfScene(System.Action backupExec)
		{
			if (this._cardBundle.SelectionAreaList.CountSum > 0)
			{
				this.AskForDestruct(backupExec);
				return false;
			}

			return base.IsGetOutOfScene(backupExec);
		}

		private void AskForDestruct(System.Action onCloseDialog)
		{
			var systemText = Data.SystemText;
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
			dialogBase.SetTitleLabel(systemText.Get("Dia_DestructMode_001_Title"));
			dialogBase.SetText(systemText.Get("Dia_DestructMode_001_Body"), false);
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialogBase.SetButtonText(
				systemText.Get("Dia_DestructMode_001_Button1"),
				systemText.Get("Dia_DestructMode_001_Button2"));
			// Only the first button runs the caller's leave action; the second just closes the
			// dialog and leaves the selection untouched.
			dialogBase.onPushButton1 = onCloseDialog;
			dialogBase.onPushButton2 = dialogBase.Close;
		}

		private void ShowDestructCardConfirmView()
		{
			var systemText = Data.SystemText;
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
			// The dialog and its back view are put on the "Detail" layer.
			dialogBase.gameObject.layer = LayerMask.NameToLayer("Detail");
			dialogBase.SetBackViewLayer(LayerMask.NameToLayer("Detail"));
			dialogBase.SetSize(DialogBase.Size.XL);
			dialogBase.SetTitleLabel(systemText.Get("Dia_DestructMode_002_Title"));
			dialogBase.SetPanelDepth(DEPTH_CONFIRM_DIALOG);
			
			// ダイアログの開く音を鳴らさないように。(選択画面でボタン処理を使わない為に、こちらで制御)
			dialogBase.OpenSe = Se.TYPE.NONE;
			
			var dialogButtonLayout = DialogBase.ButtonLayout.RedBtn_CancelBtn;
			var dialogButtonLabel = systemText.Get("Dia_DestructMode_002_Button");
			dialogBase.SetButtonLayout(dialogButtonLayout);
			dialogBase.SetButtonText(dialogButtonLabel);
			
			var cardConfirmView = GameObject.Instantiate(this._prefabDestructCardConfirm) as DestructCardConfirmView;
			dialogBase.SetObj(cardConfirmView.gameObject);
			
			// IsLoading stays true until the confirmation list finishes its setup and calls back;
			// OnDestructCard is passed as the action to run after destruction.
			this.IsLoading = true;
			cardConfirmView.Init(this._cardMake, this._cardBundle.SelectionAreaList.DictCardIdNum, this._cardDetail, dialogBase,
				() =>
				{
					this.IsLoading = false;
				},
				this.OnDestructCard,
				this._formatBehavior
				);
		}
		
		/// <summary>
		/// Shows the result dialog, then clears the selection objects and invalidates the bundle's
		/// cached id list before AccordCardInfo and FetchPagingCard. Invalidating first makes the
		/// refetch rebuild the list without the destroyed cards.
		/// </summary>
		private void OnDestructCard()
		{
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
			var systemText = Data.SystemText;
			dialogBase.SetTitleLabel(systemText.Get("Dia_DestructMode_003_Title"));
			dialogBase.SetText(systemText.Get("Dia_DestructMode_003_Body"), false);
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			
			this._redetherNum.text = PlayerStaticData.UserRedEtherCount.ToString();
			
			this.SelectionAreaList.DestroyAll();

			this.SelectionAreaCardBundle.OnDestructSelectCard();
			this.AccordCardInfo();
			this._stateEdit.ResetScroll();
			this.FetchPagingCard();
		}
	}
}
