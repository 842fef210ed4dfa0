/*
 * Runs the sleeve shop page. Opening it requests the sleeve purchase info and loads the series
 * images into a drumroll. Selecting a series loads that series' reward textures and resets the
 * product scroll, whose rows OnInitializeItem fills into CardSleevePlate objects. Loaded reward
 * textures are cached for at most four series, tracked by shared index in _cacheSeriesIdList and
 * _cacheRefCountList. A purchase goes from the buy button to the payment-means dialog, the cost
 * check and the confirm dialog, then to SleeveBuyTask. After success or a result-code error,
 * _ReloadSleeveInfo refetches the info and then refreshes one plate, reselects the series, or
 * rebuilds the drumroll.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Wizard;
using static Wizard.Data;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;
using Cute;
using UnityEngine;
using UnityEngine.SceneManagement;



/// <summary>
/// スリーブ購入画面にて、
/// スリーブを購入する機能を持つスクリプト.
/// </summary>
public class CardSleevePurchasePage :
    BaseShopPurchasePage
{
    [SerializeField]
    private new GameObject SleevePurchaseDialog;

    [SerializeField]
    private PurchaseConfirm _PrefabDialogPurchaseConfirm;

    [SerializeField]
    private CardSleeveDetailWindow _PrefabDialogSleeveDetail;

    [SerializeField]
    private ShopDrumrollScrollManager m_drumrollManager;

    /// <summary>
    /// This series is shown when no listed series matches the saved one, and after a drumroll
    /// rebuild.
    /// </summary>
    private readonly int DEFAULT_INDEX = 0;
    private SleeveSeriesPurchaseInfo _selectSeriesInfo;

    /// <summary>
    /// This is the plate whose buy button was pressed. _ReloadSleeveInfo compares it with
    /// _purchaseProductInfo and then clears both.
    /// </summary>
    private CardSleevePlate _selectPlate;

    private SleeveProductInfo _purchaseProductInfo;

    private DialogBase _dialogPurchaseConfirm;
    private DialogBase _dialogSelectBuyMeans;
    private DialogBase _dialogProductDetail;
    private DialogBase _dialogCrystalShortage;

    /// <summary>
    /// Set in StartBuySleeve; cleared on success, on failure and on a result-code error.
    /// </summary>
    private bool _isBuyConnect; //購入処理のコネクト中かどうか

    public override void onFirstStart()
    {
        CreateTopBar(
            Data.SystemText.Get("Shop_0002"),
            () => { MyPageMenu.Instance.GoToShopSupply(); });

        base.onFirstStart();
    }

    /// <summary>
    /// Callers read Data.SleevePurchaseInfo.seriesList in the success callback. On failure, the
    /// network manager shows a dialog.
    /// </summary>
    private void StartGetSleeveInfo(Action<NetworkTask.ResultCode> callbackOnSuccess)
    {
        var task = new SleevePurchaseInfoTask();
        task.SetParameter();
        StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, onSuccess: callbackOnSuccess, showsDialogOnFailure: true));
    }

    /// <summary>
    /// Builds the drumroll from the fetched series. The images load first, then the saved series
    /// becomes the start index. The scene is marked ready only after that series is selected and
    /// its rewards are cached or loaded.
    /// </summary>
    private void OnSleeveInfoRequestFinished(NetworkTask.ResultCode error)
    {
        List<int> seriesIDList = this.GetSeriesIdList();
        Dictionary <int, BaseSeriesData> seriesDataDic = this.GetSeriesDataDictionary();

        StartCoroutine(loadSeriesImages(ResourcesManager.AssetLoadPathType.ShopSleeve, seriesIDList, seriesDataDic, () =>
        {
            // With no series images there is nothing to scroll, so the scene is made ready showing
            // an empty page.
            if(_drumrollSeriesImageList.Count <= 0)
            {
                UIManager.GetInstance().OnReadyViewScene();
                return;
            }

            // ドラムロールの初期位置を最後に見たスリーブにする
            int lastSeriesId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_PURCHASE_SLEEVE_SERIES_ID);
            // FindIndex gives -1 when no listed series has the saved id, and that falls back to
            // the first series.
            int seriesIndex = Data.SleevePurchaseInfo.seriesList.FindIndex( (data) => { return data.series_id == lastSeriesId; } );
            if( seriesIndex < 0 ) {
                seriesIndex = DEFAULT_INDEX;
            }

            List<SleeveSeriesPurchaseInfo> seriesList = Data.SleevePurchaseInfo.seriesList;
            // Each image is paired by position with seriesList[index] for its new badge. The image
            // list must therefore be in the same order as seriesList and no longer than it.
            List<ShopDrumrollScrollManager.DrumrollItem> drumRollTexList = _drumrollSeriesImageList.Select((tex, index) =>
            {
                return new ShopDrumrollScrollManager.DrumrollItem(tex, seriesList[index].IsNew, false);
            }).ToList();

            //ドラムロールの生成終わったら
            Action<int> onChange = onSelectSeries;
            StartCoroutine(m_drumrollManager.CreateDrumrollScroll_Coroutine(drumRollTexList, seriesIndex, onChange,
            () =>
            {
                this.onSelectSeries(seriesIndex, () =>
                {
                    UIManager.GetInstance().OnReadyViewScene();
                });
            }));
        }));
    }

    private List<int> GetSeriesIdList()
    {
        return Data.SleevePurchaseInfo.seriesList.ConvertAll((info) =>
        {
            return info.series_id;
        });
    }

    /// <summary>
    /// Copies the master sleeve series map and casts each value to BaseSeriesData for the shared
    /// image loader. The keys stay unique because they come from a dictionary.
    /// </summary>
    private Dictionary<int, BaseSeriesData> GetSeriesDataDictionary()
    {
        Dictionary<int, BaseSeriesData> seriesDic = new Dictionary<int, BaseSeriesData>();
        foreach (var seriesData in Data.Master.SleeveSeriesIdDic)
        {
            seriesDic.Add(seriesData.Key, (BaseSeriesData)seriesData.Value);
        }

        return seriesDic;
    }

    /// <summary>
    /// マイページに遷移する処理.
    /// </summary>
    private void BackToMyPage()
    {
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        param.NotWait();
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
    }

    /// <summary>
    /// UI生成とデータ更新後最初に実行される処理
    /// </summary>
    protected override void onOpen()
    {
        base.onOpen();

        _loadedResourceList = new List<string>();
        StartGetSleeveInfo(OnSleeveInfoRequestFinished);
    }

    /// <summary>
    /// 全てのアセットの読込が終了したら実行
    /// </summary>
    public override void assetBundleEnd()
    {
        StartCoroutine(WaitForSetup());

        base.assetBundleEnd();
    }

    /// <summary>
    /// Yields one frame at a time until Global.IS_LOAD_ALLDONE is true.
    /// </summary>
    private IEnumerator WaitForSetup()
    {
        // 全ロード完了まで待つ
        while (!Global.IS_LOAD_ALLDONE)
        {
            yield return null;
        }
    }

    private void onSelectSeries(int seriesIndex)
    {
        this.onSelectSeries(seriesIndex, null);
    }

    /// <summary>
    /// Shows the series title and description at once. It then either reuses the cached reward
    /// textures or loads them, and resets the product scroll to the series' product count before
    /// calling onFinish.
    /// </summary>
    private void onSelectSeries(int seriesIndex, System.Action onFinish)
    {
        SleeveSeriesPurchaseInfo seriesInfo = Data.SleevePurchaseInfo.seriesList[seriesIndex];
        _selectSeriesInfo = seriesInfo;
        _titleLogoTexture.mainTexture = _seriesTitleImageList[seriesIndex];
        _labelSeriesDescription.text = Data.Master.SleeveSeriesIdDic[seriesInfo.series_id].Introduction;

        // すでにキャッシュが存在するか？
        int cacheIndex = _cacheSeriesIdList.IndexOf(seriesInfo.series_id);
        if (cacheIndex != -1)
        {
            _cacheRefCountList[cacheIndex]++; // カウントを増やす
            ResetProductListScroll(seriesInfo.productList.Count);
            onFinish.Call();
            return;
        }

        // すでに4件キャッシュがあれば、参照数が最も少ないものを削除
        if (_cacheSeriesIdList.Count >= 4)
        {
            // Finds the smallest reference count. Because the comparison is strict, the earliest
            // index wins a tie; for example, counts 3, 1, 2, 1 evict index 1.
            int minValue = _cacheRefCountList[0];
            int minIndex = 0;
            for (int i = 1; i < _cacheRefCountList.Count; i++)
            {
                if (minValue > _cacheRefCountList[i])
                {
                    minValue = _cacheRefCountList[i];
                    minIndex = i;
                }
            }
            DeleteCacheSeriesByCashIndex(minIndex);
        }

        // 報酬品情報リスト作成.
        List<ShopCommonRewardInfo> listRewardInfo = new List<ShopCommonRewardInfo>();
        seriesInfo.productList.ForEach(s => {
            listRewardInfo.AddRange(s.rewardInfoList);
        });

        StartCoroutine(loadRewards(listRewardInfo, () =>
        {
            // The user may pick another series while this one loads. The scroll is reset only if
            // this series is still selected, but its textures are cached either way.
            if (_selectSeriesInfo == seriesInfo)
            {
                ResetProductListScroll(seriesInfo.productList.Count);
            }

            _cacheSeriesIdList.Add(seriesInfo.series_id);
            _cacheRefCountList.Add(1); // 新規キャッシュなので、参照カウントは1から.

            onFinish.Call();
        }));
    }

    /// <summary>
    /// Unloads the reward images of the series at cacheIndex and drops it from both cache lists and
    /// from _cacheResourceList. If the series is no longer in the purchase info, no paths are
    /// collected and only the cache entries are removed.
    /// </summary>
    private void DeleteCacheSeriesByCashIndex(int cacheIndex)
    {
        List<string> listResource = new List<string>();
        var seriesInfo = Data.SleevePurchaseInfo.seriesList.Find(m => m.series_id == _cacheSeriesIdList[cacheIndex]);
        if (seriesInfo != null)
        {
            seriesInfo.productList.ForEach(product => {
                for (var i = 0; i < product.rewardInfoList.Count; i++)
                {
                    listResource.Add(product.rewardInfoList[i].GetRewardImagePath());
                }
            });
        }

        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(listResource);
        _cacheSeriesIdList.RemoveAt(cacheIndex);
        _cacheRefCountList.RemoveAt(cacheIndex);

        for (int i = 0; i < listResource.Count; i++)
        {
            // 参照一覧からURLを削除
            _cacheResourceList.Remove(listResource[i]);
        }
    }

    /// <summary>
    /// 指定された報酬情報リストに紐付く
    /// 画像テクスチャを動的に読み込み、キャッシングする機能.
    /// </summary>
    /// <param name="listRewardInfo">報酬情報リスト</param>
    private IEnumerator loadRewards(
        List<ShopCommonRewardInfo> listRewardInfo,
        System.Action callBack = null)
    {
        // A loading overlay covers the load. The path list holds each reward image, plus the extra
        // assets that AddPremireSleevePath appends for premium sleeves.
        UIManager.GetInstance().createInSceneCenterLoading(false);

        var listResource = new List<string>();
        for (int i = 0; i < listRewardInfo.Count; i++)
        {
            listResource.Add(listRewardInfo[i].GetRewardImagePath());

            // プレミアムスリーブのみ、付属のアイコン等も読み込む
            long sleeveId = Cute.Toolbox.ResourcesManager.GetExistingSleeveId(listRewardInfo[i].UserGoodsId);
            Wizard.Sleeve sleeveData = Wizard.Data.Master.SleeveMgr.Get(sleeveId);
            if (sleeveData.IsPremiumSleeve)
            {
                UIManager.GetInstance().getUIBase_CardManager().AddPremireSleevePath(ref listResource, sleeveData);
            }
        }
        // Waits for the whole group to load before closing the overlay and recording the paths.
        yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(listResource));

        UIManager.GetInstance().closeInSceneCenterLoading(true, false);

        // Each loaded path is recorded so that eviction can remove it again.
        for (int i = 0; i < listResource.Count; i++)
        {
            // 参照一覧にURLを追加
            _cacheResourceList.Add(listResource[i]);
        }

        callBack.Call();
    }

    /// <summary>
    /// シリーズデータに紐づくスリーブテクスチャを張る.
    /// </summary>
    protected override void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // まだシリーズ情報ないときは何もしない
        if (_selectSeriesInfo == null)
            return;

        // Rows outside the product list are hidden. This also covers an index of -1 passed by
        // _ReloadSleeveInfo when the bought product is no longer listed.
        if (realIndex >= _selectSeriesInfo.productList.Count || realIndex < 0)
        {
            // 消えるとき用
            go.SetActive(false);
            return;
        }

        go.SetActive(true);

        // 商品情報を表示する
        CardSleevePlate plate = go.GetComponent<CardSleevePlate>();

        // UIEventListenerで扱えるようにEventDelegate型で作っておく
        EventDelegate onPushBuyButton = new EventDelegate(this, "onPushBuyButton");
        onPushBuyButton.parameters[ 0 ].value = plate;

        // The tap lambda captures this plate, so the detail dialog opens for whatever product the
        // plate shows at tap time.
        plate.SetData(_selectSeriesInfo.productList[realIndex], onPushBuyButton, ()=> {
            _onTapSleeveImage(plate);
        }
);
    }

    /// <summary>
    /// スリーブ画像タップ時の処理。
    /// </summary>
    private void _onTapSleeveImage(CardSleevePlate sleevePlate)
    {
        // 詳細ダイアログが現れている場合、何もしない。
        if (this._dialogProductDetail != null) return;

        // While _dialogProductDetail is set, further taps are ignored. The dialog holds a prefab
        // copy filled with the plate's current ProductInfo.
        this._dialogProductDetail = UIManager.GetInstance().CreateDialogClose();
        this._dialogProductDetail.SetSize(DialogBase.Size.M);
        this._dialogProductDetail.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuySleeve_003_Title"));
        this._dialogProductDetail.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

        var detailWindow = UnityEngine.Object.Instantiate<CardSleeveDetailWindow>(this._PrefabDialogSleeveDetail).GetComponent<CardSleeveDetailWindow>();
        this._dialogProductDetail.SetObj(detailWindow.gameObject);
        detailWindow.SetData(sleevePlate.ProductInfo);
    }

    private void onPushBuyButton(CardSleevePlate sleevePlate)
    {
        // Kept so that _ReloadSleeveInfo can tell whether this plate still shows the purchased
        // product.
        this._selectPlate = sleevePlate;

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        this.createSleeveSelectBuyMeansDialog(sleevePlate.ProductInfo);
    }

    private void createSleeveSelectBuyMeansDialog(SleeveProductInfo productInfo)
    {
        // While the means dialog reference is held, further buy presses do nothing.
        if (this._dialogSelectBuyMeans != null) return;

        // 購入方法選択ダイアログを開く.
        this._dialogSelectBuyMeans = UIManager.GetInstance().CreateDialogClose();
        this._dialogSelectBuyMeans.SetSize(DialogBase.Size.M);
        this._dialogSelectBuyMeans.SetTitleLabel(Data.SystemText.Get("Dia_BuySleeve_001_Title"));
        this._dialogSelectBuyMeans.SetReturnMsg(null, string.Empty, string.Empty, string.Empty, string.Empty);

        System.Action onPushedCrystalButton = null;
        System.Action onPushedRupyButton = null;

        // 無料スリーブかどうか.
        if (productInfo.saleInfo.isFree)
        {
            // Free products skip the cost check and the confirm dialog: the OK button starts the
            // purchase directly with SalesType.free.
            this._dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            this._dialogSelectBuyMeans.SetButtonText(Data.SystemText.Get("Shop_0082"));
            this._dialogSelectBuyMeans.onPushButton1 = () => { this.StartBuySleeve(ShopCommonUtility.SalesType.free, productInfo); };
        }
        else
        {
            // Priced products get no built-in dialog buttons. The crystal and rupy actions go to
            // CardSleeveSelectBuyMeansDialog.Init instead, and both stay null for free products.
            this._dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.NONE);
            onPushedCrystalButton = () => { this.createPurchaseConfirmDialog(productInfo, ShopCommonUtility.SalesType.crystal); };
            onPushedRupyButton = () => { this.createPurchaseConfirmDialog(productInfo, ShopCommonUtility.SalesType.rupy); };
        }

        var instanceObj = UnityEngine.Object.Instantiate<GameObject>(this.SleevePurchaseDialog).GetComponent<CardSleeveSelectBuyMeansDialog>();
        this._dialogSelectBuyMeans.SetObj(instanceObj.gameObject);
        instanceObj.Init(productInfo, this._dialogSelectBuyMeans, onPushedCrystalButton, onPushedRupyButton);
    }

    private void createPurchaseConfirmDialog(SleeveProductInfo productInfo, ShopCommonUtility.SalesType costType)
    {
        if (this._dialogPurchaseConfirm != null) return;
        // 購入ボタンを押したら反応する
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        // The lambda opens the crystal shortage popup only while _dialogCrystalShortage is null.
        // The confirm dialog opens only when canBuy is true, and its confirm action starts the
        // purchase with the chosen cost type.
        bool canBuy = productInfo.saleInfo.IsHaveEnoughCost(costType, () =>
        {
            if (this._dialogCrystalShortage == null) this._dialogCrystalShortage = ShopCommonUtility.CreateCrystalShortagePopup();
        });
        if (canBuy)
        {
            this._dialogPurchaseConfirm = productInfo.saleInfo.CreatePurchaseConfirmPopup(costType, this._PrefabDialogPurchaseConfirm, () => {
                StartBuySleeve(costType, productInfo);
            });
            this._dialogPurchaseConfirm.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuySleeve_001_Title"));
        }
    }

    private void StartBuySleeve(ShopCommonUtility.SalesType costType, SleeveProductInfo productInfo)
    {
        // Repeat calls are dropped until the request ends. The series id is taken from
        // _selectSeriesInfo, and the overlay opened here stays up on success until
        // _ReloadSleeveInfo closes it.
        if (this._isBuyConnect) return;
        this._isBuyConnect = true;
        this._purchaseProductInfo = productInfo;

        UIManager.GetInstance().createInSceneCenterLoading(false);

        var task = new SleeveBuyTask();
        task.SetParameter(_selectSeriesInfo.series_id, productInfo.product_id, costType);
        StartCoroutine(
            Cute.Toolbox.NetworkManager.Connect(task,
                                    onSuccess: onSuccessPurchase,
                                    onFailure: _OnFailurePurchase,
                                    onOtherResultCode: _OnResultCodeError,
                                    showsDialogOnTimeout: true));
    }

    private void _OnFailurePurchase(NetworkTask.ResultCode code)
    {
        // A failure only clears the guard and the overlay; the list is not refetched.
        this._isBuyConnect = false;
        UIManager.GetInstance().closeInSceneCenterLoading(true, false);
    }

    private void _OnResultCodeError(int code)
    {
        this._isBuyConnect = false;
        UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        // A result-code error refetches the purchase info so the page shows the server's current
        // products.
        _ReloadSleeveInfo();
    }

    /// <summary>
    /// 購入成功時処理
    /// </summary>
    private void onSuccessPurchase(NetworkTask.ResultCode code)
    {
        this._isBuyConnect = false;
        // The currency counters refresh before the success popup appears.
        MyPageMenu.Instance.UpdateCrystalCount();
        MyPageMenu.Instance.UpdateRupyCount();

        // 最後に購入した種類のスリーブ選択IDを保存
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_SLEEVE_SERIES_ID, this._selectSeriesInfo.series_id);

        // 購入成功ポップアップを生成
        if(this._purchaseProductInfo.saleInfo.name != null)
        {
            // Line breaks in the product name are stripped for the popup text.
            ShopCommonUtility.CreatePurchaseSuccess(this._purchaseProductInfo.saleInfo.name.Replace("\n", string.Empty));
        }

        _ReloadSleeveInfo();
    }

    private void _ReloadSleeveInfo()
    {
        // The old list is copied before the request, so the callback can compare it with the
        // refreshed Data.SleevePurchaseInfo.seriesList.
        List<SleeveSeriesPurchaseInfo> oldSeriesList = new List<SleeveSeriesPurchaseInfo>(Data.SleevePurchaseInfo.seriesList);
        StartGetSleeveInfo((NetworkTask.ResultCode error) =>
        {
            bool isChangeList = false;
            var seriesList = Data.SleevePurchaseInfo.seriesList;
            for(int i = 0; i < seriesList.Count; ++i) {
                // Series are compared by position. For example, old ids 10, 20, 30 and new ids 10,
                // 30 differ at index 1. A longer new list is caught by the first check.
                if(i >= oldSeriesList.Count || oldSeriesList[i].series_id != seriesList[i].series_id) {
                    isChangeList = true;
                }

                // Only the series that is still selected is refreshed here, matched by its id.
                if (seriesList[i].series_id == this._selectSeriesInfo.series_id) {
                    // 選択しているシリーズで購入
                    if (_selectPlate.ProductInfo.product_id == _purchaseProductInfo.product_id) {
                        // 商品一覧変更なし
                        this._selectSeriesInfo = seriesList[i];
                        int pIdx = this._selectSeriesInfo.productList.FindIndex( (p) => {
                            return p.product_id == _selectPlate.ProductInfo.product_id;
                        } );
                        // OnInitializeItem does not use wrapIndex. A pIdx of -1 hides the plate.
                        this.OnInitializeItem( _selectPlate.gameObject, 0, pIdx );
                    }
                    // 商品一覧更新
                    else {
                        this.onSelectSeries(i);
                    }
                }
            }
            // A shorter new list is caught only by this count check.
            if( oldSeriesList.Count != seriesList.Count ) {
                isChangeList = true;
            }

            // Both fields are cleared so the next purchase starts without stale state.
            this._purchaseProductInfo = null;
            this._selectPlate = null;

            // リストが更新されていれば表示を更新する
            if( isChangeList ) {
                List<int> seriesIDList = this.GetSeriesIdList();
                Dictionary <int, BaseSeriesData> seriesDataDic = this.GetSeriesDataDictionary();
                StartCoroutine(loadSeriesImages(ResourcesManager.AssetLoadPathType.ShopSleeve, seriesIDList, seriesDataDic, () =>
                {
                    List<SleeveSeriesPurchaseInfo> latestSeriesList = Data.SleevePurchaseInfo.seriesList;

                    List<ShopDrumrollScrollManager.DrumrollItem> drumRollTexList = _drumrollSeriesImageList.Select((tex, index) =>
                    {
                        return new ShopDrumrollScrollManager.DrumrollItem(tex, latestSeriesList[index].IsNew, false);
                    }).ToList();

                    //ドラムロールの生成終わったら
                    StartCoroutine(m_drumrollManager.CreateDrumrollScroll_Coroutine(drumRollTexList, DEFAULT_INDEX,
                    onSelectSeries,
                    () =>
                    {
                        onSelectSeries(DEFAULT_INDEX);
                        UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                    }));
                }));
            }
            else {
                UIManager.GetInstance().closeInSceneCenterLoading(true, false);
            }
        });
    }
}
