/*
 * A single flat _rowList, rebuilt on every fetch, is read by index as the wrapped scroll asks for
 * items. A purchase runs from a row tap through the detail dialog, payment choice, cost check and
 * confirmation to StartBuySkin. Each dialog field blocks a second copy of its dialog while it is
 * held, and _isBuyConnect blocks a second purchase until an answer comes back, whether failure or
 * success.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.SkinPurchase;

/// <summary>
/// リーダースキン購入画面 (the scene ClassSkinPurchasePage). Lists each series on sale that the
/// leader skin series master holds, the whole set first and then its skins, each row with its name
/// and price or bought mark (ClassSkinPlate); a tapped row shows its detail, whose button opens the
/// choice of payment, then the purchase confirmation and the purchase. A set bought whole also
/// receives its set reward. After a purchase the list is fetched again.
/// </summary>
public class ClassSkinPurchasePage : BaseShopPurchasePage
{
	/// <summary>一覧の1行: シリーズのセット(productがnull)か、スキン1つ</summary>
	private class Row
	{
		/// <summary>
		/// Always set, also on a skin row, where it is the skin's series.
		/// </summary>
		public SkinSeriesPurchaseInfo Series;
		public SkinProductInfo Product;

		/// <summary>
		/// A skin row takes its name and price from the skin, a set row from the series.
		/// </summary>
		public ShopCommonSaleInfo SaleInfo
		{
			get { return Product != null ? Product.saleInfo : Series.saleInfo; }
		}
	}

	[SerializeField]
	private ClassSkinSelectBuyMeansDialog _prefabSelectBuyMeans;

	[SerializeField]
	private ClassSkinDetailWindow _prefabDetailWindow;

	[SerializeField]
	private PurchaseConfirm _prefabPurchaseConfirm;

	/// <summary>
	/// Rows in display order: each series' set row, then one row per skin, so a series with 3 skins
	/// fills 4 indices with the set first.
	/// </summary>
	private readonly List<Row> _rowList = new List<Row>();

	private DialogBase _dialogProductDetail;
	private DialogBase _dialogSelectBuyMeans;
	private DialogBase _dialogPurchaseConfirm;
	private DialogBase _dialogCrystalShortage;

	private bool _isBuyConnect; //購入処理のコネクト中かどうか

	public override void onFirstStart()
	{
		CreateTopBar(Data.SystemText.Get("Transition_LeaderSkin"), () => { MyPageMenu.Instance.GoToShopSupply(); });
		base.onFirstStart();
	}

	protected override void onOpen()
	{
		base.onOpen();
		// The scene is reported ready only once the first list has been built.
		StartGetSkinInfo(() => UIManager.GetInstance().OnReadyViewScene());
	}

	private void StartGetSkinInfo(System.Action onLoaded)
	{
		var task = new SkinPurchaseInfoTask();
		task.SetParameter();
		StartCoroutine(Toolbox.NetworkManager.Connect(task, code =>
		{
			_rowList.Clear();
			// マスターにあるシリーズだけを出す
			foreach (SkinSeriesPurchaseInfo series in task.PurchaseInfo.seriesList.Where(s => Data.Master.LeaderSkinSeriesIdDic.ContainsKey(s.series_id)))
			{
				_rowList.Add(new Row { Series = series });
				series.productList.ForEach(product => _rowList.Add(new Row { Series = series, Product = product }));
			}
			ResetProductListScroll(_rowList.Count);
			onLoaded.Call();
		}));
	}

	protected override void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// The wrapped scroll may ask for an index outside the list, such as -1 or Count; that item
		// is hidden.
		if (realIndex < 0 || realIndex >= _rowList.Count)
		{
			go.SetActive(false);
			return;
		}
		go.SetActive(true);
		Row row = _rowList[realIndex];
		// セットの名前はマスターのもの
		string productName = row.Product != null ? row.SaleInfo.name : Data.Master.LeaderSkinSeriesIdDic[row.Series.series_id].SetName;
		// Only a skin row can show as bought; a set row always shows its price.
		go.GetComponent<ClassSkinPlate>().SetData(productName, row.SaleInfo, row.Product != null && row.Product.is_purchased);
		// The handler is replaced on every call because a recycled item may now show another row.
		UIEventListener.Get(go).onClick = obj => OnTapRow(row);
	}

	/// <summary>セットかスキンの詳細を出す。買っていないスキンなら、ボタンで支払い方法の選択へ</summary>
	private void OnTapRow(Row row)
	{
		if (_dialogProductDetail != null) return;
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		_dialogProductDetail = UIManager.GetInstance().CreateDialogClose();
		_dialogProductDetail.SetSize(DialogBase.Size.M);
		_dialogProductDetail.SetTitleLabel(row.SaleInfo.name);
		var detailWindow = Object.Instantiate(_prefabDetailWindow);
		_dialogProductDetail.SetObj(detailWindow.gameObject);
		if (row.Product == null)
		{
			detailWindow.SetMultiData(row.Series);
		}
		else
		{
			detailWindow.SetSingleData(row.Product);
		}
		// A bought skin gets only a close button; a set row always offers buying.
		if (row.Product != null && row.Product.is_purchased)
		{
			_dialogProductDetail.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			return;
		}
		_dialogProductDetail.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		_dialogProductDetail.onPushButton1 = () => CreateSelectBuyMeansDialog(row);
	}

	private void CreateSelectBuyMeansDialog(Row row)
	{
		if (_dialogSelectBuyMeans != null) return;

		_dialogSelectBuyMeans = UIManager.GetInstance().CreateDialogClose();
		_dialogSelectBuyMeans.SetSize(DialogBase.Size.M);
		_dialogSelectBuyMeans.SetTitleLabel(row.SaleInfo.name);

		System.Action onPushedCrystalButton = null;
		System.Action onPushedRupyButton = null;
		// A free item buys straight from the OK button, skipping the cost check and confirmation;
		// otherwise the dialog has no buttons of its own and the crystal and rupy callbacks go to
		// the buy-means object.
		if (row.SaleInfo.isFree)
		{
			_dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			_dialogSelectBuyMeans.onPushButton1 = () => StartBuySkin(row, ShopCommonUtility.SalesType.free);
		}
		else
		{
			_dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.NONE);
			onPushedCrystalButton = () => CreatePurchaseConfirmDialog(row, ShopCommonUtility.SalesType.crystal);
			onPushedRupyButton = () => CreatePurchaseConfirmDialog(row, ShopCommonUtility.SalesType.rupy);
		}

		var buyMeans = Object.Instantiate(_prefabSelectBuyMeans);
		_dialogSelectBuyMeans.SetObj(buyMeans.gameObject);
		if (row.Product == null)
		{
			buyMeans.Init(row.Series, _dialogSelectBuyMeans, onPushedCrystalButton, onPushedRupyButton);
		}
		else
		{
			buyMeans.Init(row.Product, _dialogSelectBuyMeans, onPushedCrystalButton, onPushedRupyButton);
		}
	}

	private void CreatePurchaseConfirmDialog(Row row, ShopCommonUtility.SalesType costType)
	{
		if (_dialogPurchaseConfirm != null) return;
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		// The callback opens the crystal shortage popup unless one is already held; a confirmation
		// is made only when canBuy is true.
		bool canBuy = row.SaleInfo.IsHaveEnoughCost(costType, () =>
		{
			if (_dialogCrystalShortage == null) _dialogCrystalShortage = ShopCommonUtility.CreateCrystalShortagePopup();
		});
		if (canBuy)
		{
			_dialogPurchaseConfirm = row.SaleInfo.CreatePurchaseConfirmPopup(costType, _prefabPurchaseConfirm, () => StartBuySkin(row, costType));
		}
	}

	/// <summary>スキン1つか、セットを買う。セットはその後にセットの報酬を受け取る</summary>
	private void StartBuySkin(Row row, ShopCommonUtility.SalesType costType)
	{
		// Further calls are dropped until OnFailurePurchase or OnSuccessPurchase clears the flag.
		if (_isBuyConnect) return;
		_isBuyConnect = true;
		UIManager.GetInstance().createInSceneCenterLoading(false);

		if (row.Product != null)
		{
			var task = new SkinBuySingleTask();
			task.SetParameter(row.Product.product_id, costType);
			StartCoroutine(Toolbox.NetworkManager.Connect(task, code => OnSuccessPurchase(row), OnFailurePurchase, OnResultCodeError));
			return;
		}
		// A set takes two requests: the series purchase, then, only after it succeeds, the set
		// reward; success is reported after the reward.
		var multiTask = new SkinBuyMultiTask();
		multiTask.SetParameter(row.Series.series_id, costType);
		StartCoroutine(Toolbox.NetworkManager.Connect(multiTask, code =>
		{
			var rewardTask = new SkinBuyMultiRewardTask();
			rewardTask.SetParameter(row.Series.series_id);
			StartCoroutine(Toolbox.NetworkManager.Connect(rewardTask, rewardCode => OnSuccessPurchase(row), OnFailurePurchase, OnResultCodeError));
		}, OnFailurePurchase, OnResultCodeError));
	}

	private void OnFailurePurchase(NetworkTask.ResultCode code)
	{
		_isBuyConnect = false;
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
	}

	private void OnResultCodeError(int code)
	{
		OnFailurePurchase(NetworkTask.ResultCode.Error);
		// After a result error the list is fetched again, with no ready callback.
		StartGetSkinInfo(null);
	}

	private void OnSuccessPurchase(Row row)
	{
		_isBuyConnect = false;
		MyPageMenu.Instance.UpdateCrystalCount();
		MyPageMenu.Instance.UpdateRupyCount();
		ShopCommonUtility.CreatePurchaseSuccess(row.SaleInfo.name.Replace("\n", string.Empty));
		// The loading indicator opened in StartBuySkin stays until the refreshed list is in.
		StartGetSkinInfo(() => UIManager.GetInstance().closeInSceneCenterLoading(true, false));
	}
}
