/*
 * Drives the build-deck detail window. SetSingleData must run first, since it stores the product
 * and the card list UI that the button handlers use later. The card list is filled the first time
 * it is opened with no cards in it. Its asset files are loaded as a group, and their names are
 * kept so that OnCloseWindow can clear the list and release that group together.
 */
using Cute;
using static Cute.Toolbox;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Wizard.Data;
using Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	public class BuildDeckDetailWindow : MonoBehaviour
	{
		[SerializeField]
		private BuildDeckProductDetail _buildDeckProductDetail;
		[SerializeField]
		private UILabel _labelProductName;
		[SerializeField]
		private UISprite _spriteClassColorIcon;
		[SerializeField]
		private UILabel _labelDeckCode;

		private BuildDeckProductInfo _productInfo;
		private UICardList _uiCardList;
		/// <summary>
		/// Names of the asset files loaded for the card list; appended after each load, and
		/// released and emptied on close.
		/// </summary>
		private List<string> _loadedCardList = new List<string>();

		private const int SUPPLY_TYPE_LABEL_INDEX = 0;
		private const int SUPPLY_NAME_LABEL_INDEX = 1;
		private const int DEPTH_COPY_CONFIRM_DIALOG = 20;

		/// <summary>
		/// Set data
		/// </summary>
		/// <param name="uiCardList"></param>
		public void SetSingleData(UICardList uiCardList, BuildDeckProductInfo productInfo)
		{
			// Kept for OnBtnCopyDeckCode and LoadCardAndShowUICardList, which read deck_code and
			// CardIdList from it.
			_productInfo = productInfo;
			_uiCardList = uiCardList;

			// プロダクト商品詳細設定
			_buildDeckProductDetail.SetSingleProductDetail(productInfo);

			// プロダクト購入名称、色とアイコン
			var charaPrm = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(productInfo.leader_id);
			_labelProductName.text = productInfo.saleInfo.name;
			ClassCharaPrm.SetClassLabelSetting(_labelProductName, charaPrm.ClassColorId);
			_spriteClassColorIcon.spriteName = ClassCharaPrm.GetIconSpriteName(charaPrm.clan);
			// カードリストUI
			_uiCardList.SetClan(charaPrm.clan);
			_uiCardList.SetDeckName(productInfo.saleInfo.name);
            _uiCardList.SetMaxCardNum(40);

			// デッキコード表示
			_labelDeckCode.text = Wizard.Data.SystemText.Get("Shop_0117", productInfo.deck_code);
		}

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public void OnCloseWindow()
        {
			_uiCardList.RemoveData();
			// Releases the files recorded by LoadCardAndShowUICardList, then empties the record so
			// a later load starts fresh.
			Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedCardList);
			_loadedCardList.Clear();
		}

		/// <summary>
		/// デッキコードをコピー
		/// </summary>
		public void OnBtnCopyDeckCode()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			NativePluginWrapper.SetStringToClipboard(_productInfo.deck_code);

			var dialog = UIManager.GetInstance().CreateConfirmationDialog(
				Wizard.Data.SystemText.Get("Shop_0118", _productInfo.deck_code));
			dialog.SetPanelDepth(DEPTH_COPY_CONFIRM_DIALOG);

		}

		/// <summary>
		/// カードリスト表示ボタン
		/// </summary>
		public void OnBtnShowCardList()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// A list that already has cards is shown at once; otherwise a loading indicator is
			// opened and the coroutine fills the list before showing it.
			if (_uiCardList.getCardNum() > 0)
			{
				ShowUICardList();
			}
			else
			{
				UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
				StartCoroutine(this.LoadCardAndShowUICardList());
			}
		}

		/// <summary>
		/// カードリストを読み込んで表示する
		/// </summary>
		/// <returns></returns>
		private IEnumerator LoadCardAndShowUICardList()
		{
			List<int> cardIdList = this._productInfo.CardIdList;

			List<string> loadFileList = this._uiCardList.GetLoadFileList(cardIdList);
			// Card ids are added only after the whole asset group has finished loading.
			yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadFileList));
			this._loadedCardList.AddRange(loadFileList);

			// Items are added in the order returned by the card manager's SortIDList, not in
			// CardIdList order.
			List<int> sortedList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(cardIdList);
			for (int i = 0; i < sortedList.Count; ++i)
			{
				this._uiCardList.addScrollItem(sortedList[i]);
			}
			// Waits one frame after the items are added before closing the loading indicator and
			// showing the list.
			yield return null;

			UIManager.GetInstance().closeInSceneCenterLoading();
			ShowUICardList();
			yield break;
		}

		/// <summary>
		/// カードリストを表示
		/// </summary>
		private void ShowUICardList()
		{
			this._uiCardList.SetActive(true);
			this._uiCardList.ResetScroll();
		}
	}
}
