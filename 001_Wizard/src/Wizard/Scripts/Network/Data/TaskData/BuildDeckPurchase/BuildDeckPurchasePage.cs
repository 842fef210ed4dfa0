/*
 * Runs the shop page that sells prebuilt decks grouped by series. It fetches the purchase info,
 * shows each series as a drumroll image, and lists the selected series' products as plates. From a
 * plate the player picks a payment type, confirms and buys. Product thumbnails are loaded when a
 * series is selected and kept in a cache of at most four series, evicted by lowest selection
 * count. A purchase is a single guarded network request; after success the page reloads the series
 * list and offers to pick a format and open deck editing with the bought cards placed into an
 * empty deck slot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Cute;
using Wizard.DeckCardEdit;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
    using static Cute.Toolbox;
    public class BuildDeckPurchasePage : BaseShopPurchasePage
    {
        private const int DEFAULT_INDEX = 0;

        /// <summary>
        /// Both dialogs use the same named layer; each depth and sorting order pair below is
        /// applied together through SetDepthAndSortingOrder.
        /// </summary>
        private const string LAYER_DIALOG_PRODUCT_DETAIL = "MyPage",
                             LAYER_DIALOG_PURCHASE_REWARD = "MyPage";
        private const int SORTODER_DIALOG_PRODUCT_DETAIL = 2,
                           DEPTH_DIALOG_PRODUCT_DETAIL = 140,
                          SORTODER_DIALOG_PURCHASE_REWARD = 2,
                          DEPTH_DIALOG_PURCHASE_REWARD = 140;
        [SerializeField] private GameObject _prefabDialogSelectBuyMeans;
        [SerializeField] private PurchaseConfirm _prefabDialogPurchaseConfirm;
        [SerializeField] private BuildDeckDetailWindow _prefabDialogBuildDeckDetail;
        #region テストデッキ成果物 魔法枠 ここから
        [SerializeField] private CardDetailUI _cardDetailPrefab;
        /// <summary>
        /// Created once in onFirstStart; the same instance is handed to the card list and to every
        /// series reward dialog.
        /// </summary>
        private CardDetailUI _cardDetail;
        [SerializeField] private UICardList _cardListPrefab;
        /// <summary>
        /// Created once in onFirstStart and shared by every build deck detail window opened from a
        /// plate image.
        /// </summary>
        private UICardList _uiCardListClass;
        #endregion 
        [SerializeField] private ShopDrumrollScrollManager _drumrollManager;
        [SerializeField] UIButton _btnSeriesRewards;
        

        /// <summary>
        /// Series currently shown; loadBuildDecks and OnInitializeItem read its product list, so it
        /// must be set before either runs.
        /// </summary>
        BuildDeckSeriesPurchaseInfo _selectSeriesInfo = null;
        /// <summary>
        /// Product chosen in the buy dialog; set by the payment callbacks before the request, read
        /// on success, and cleared again at the end of the reload.
        /// </summary>
        BuildDeckProductInfo _purchaseProductInfo = null;

        /// <summary>
        /// The leader id, card ids and name of the bought product are copied here on success,
        /// because the reload clears _purchaseProductInfo before the player may press the edit
        /// button.
        /// </summary>
        int _purchaseDeckClassId = 0;
        List<int> _purchaseDeckCardIds = null;
        string _purchaseDeckName = string.Empty;
        /// <summary>
        /// Plate whose buy button was pressed; the reload uses it to refresh only that plate when
        /// it still shows the bought product.
        /// </summary>
        BuildDeckPlate _selectPlate = null;

        /// <summary>
        /// While one of these fields is non-null, the method that fills it returns early, so only
        /// one dialog of each kind opens.
        /// </summary>
        DialogBase _dialogPurchaseConfirm = null,
                    _dialogSelectBuyMeans = null,
                    _dialogProductDetail = null,
                    _dialogCrystalShortage = null;
        BuildDeckBuyTask _buyTask = null;
        /// <summary>
        /// True from the start of a buy request until one of its three callbacks runs; buy attempts
        /// in between are ignored.
        /// </summary>
        bool _isBuyConnect = false;

        /// && static メソッド
        /// auto load 用の construct
        static int _autoShowBuildDeckProductId = 0;
        /// <summary>
        /// Static so a request made before the page exists is still seen after its first load; it
        /// is reset once used.
        /// </summary>
        static bool _autoShowBuildDeckEnable = false;
        public static void BuildDeckConfirmDialogShow( int productID )
        {
            // Both values are read only after the series list loads, in
            // OnBuildDeckInfoRequestFinished.
            _autoShowBuildDeckEnable = true;
            _autoShowBuildDeckProductId = productID;
        }

        Format _deckCreateFormat;

        public override void onFirstStart()
        {
            #region テストデッキ成果物 魔法枠 ここから
            // Parented under the page with zero position and unit scale, then hidden until a card
            // is inspected.
            _cardDetail = UnityEngine.Object.Instantiate(_cardDetailPrefab) as CardDetailUI;
            _cardDetail.transform.parent = transform;
            _cardDetail.transform.localPosition = UnityEngine.Vector3.zero;
            _cardDetail.transform.localScale = UnityEngine.Vector3.one;
            _cardDetail.Initialize(LayerMask.NameToLayer("Detail"), CardMaster.UseType.Default);
            _cardDetail.gameObject.SetActive(false);

            // The card list is initialised with the card detail above so tapping a card in a deck
            // detail window can open it.
            _uiCardListClass = UnityEngine.Object.Instantiate(_cardListPrefab).GetComponent<UICardList>();
            _uiCardListClass.SetActive(false);
            _uiCardListClass.Init(gameObject,
                _cardDetail, null, null, "Detail", true, null, 0);
            #endregion
            // The top bar's back action goes to the card shop.
            this.CreateTopBar(Wizard.Data.SystemText.Get("Shop_0116"), () => { MyPageMenu.Instance.GoToShopCard(); });
            base.onFirstStart();
        }

        protected override void onOpen()
        {
            base.onOpen();
            // Reset on every open so each visit tracks its own loaded resources.
            this._loadedResourceList = new List<string>();
            this.StartGetBuildDeckInfo(this.OnBuildDeckInfoRequestFinished);
        }

        private void StartGetBuildDeckInfo(System.Action<NetworkTask.ResultCode> callbackOnSuccess)
        {
            // The request fills Wizard.Data.BuildDeckPurchaseInfo, which every later step reads.
            var task = new BuildDeckPurchaseInfoTask();
            task.SetParameter();
            StartCoroutine(NetworkManager.Connect(task, callbackOnSuccess));
        }

        private void StartBuyBuildDeck(ShopCommonUtility.SalesType costType, int id)
        {
            // Blocks a second request while one is in flight, such as from a double tap on a
            // confirm button.
            if (_isBuyConnect)
            {
                return;
            }

            _isBuyConnect = true;
            UIManager.GetInstance().createInSceneCenterLoading();
            _buyTask = new BuildDeckBuyTask();
            _buyTask.SetParameter(id, costType);
            // Success, failure and result-code error callbacks each reset _isBuyConnect and the
            // loading indicator.
            StartCoroutine(NetworkManager.Connect(_buyTask, onSuccessPurchase, _OnFailurePurchase, _OnResultCodeError));
        }

        private void OnBuildDeckInfoRequestFinished(NetworkTask.ResultCode error)
        {
            // Series ids come from the purchase info and image data from the master table;
            // loadSeriesImages fills _drumrollSeriesImageList and _seriesTitleImageList from them.
            List<int> seriesIdList = GetSeriesIdList();
            Dictionary<int, BaseSeriesData> seriesDataTable = GetSeriesDataDictionary();
            StartCoroutine(loadSeriesImages(Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeck, seriesIdList, seriesDataTable, () =>
                {
                    // With no series images there is nothing to select, so the scene is marked
                    // ready and setup stops.
                    if (_drumrollSeriesImageList.Count <= 0)
                    {
                        UIManager.GetInstance().OnReadyViewScene();
                        return;
                    }

                    /// && 最後に選択したシリーズを選択
                    List<BuildDeckSeriesPurchaseInfo> seriesList = Wizard.Data.BuildDeckPurchaseInfo.seriesList;
                    // The series of the last purchase is preselected; an id not found in the list
                    // gives -1.
                    int lastSeriesId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_PURCHASE_DECK_SERIES_ID);
                    int seriesIndex = seriesList.FindIndex((data) => { return data._seriesId == lastSeriesId; });

                    /// && 自動起動時は対象デッキのシリーズを選択
                    if (_autoShowBuildDeckEnable)
                    {
                        // An auto-show request overrides the saved series with the one containing
                        // the requested product.
                        int assistDeckSeriesId = Wizard.Data.BuildDeckPurchaseInfo.GetSeriesId(_autoShowBuildDeckProductId);
                        seriesIndex = seriesList.FindIndex((data) => { return (data._seriesId == assistDeckSeriesId); });
                    }

                    // Any miss falls back to the first series; for example a saved id 7 absent
                    // from the list gives -1, then 0.
                    if (seriesIndex < 0) seriesIndex = DEFAULT_INDEX;

                    // Pairs each image with seriesList at the same index, so the image list must
                    // be in series list order and no longer than it.
                    List<ShopDrumrollScrollManager.DrumrollItem> drumrollItems = _drumrollSeriesImageList.Select((tex, index) => new ShopDrumrollScrollManager.DrumrollItem(tex, seriesList[index]._isNew, false)).ToList();
                    // After the drumroll is built, the chosen series is loaded before the scene is
                    // marked ready.
                    StartCoroutine(_drumrollManager.CreateDrumrollScroll_Coroutine(drumrollItems, seriesIndex, onSelectSeries, () =>
                        {
                            onSelectSeries(seriesIndex, () =>
                                {
                                    UIManager.GetInstance().OnReadyViewScene();

                                    if (_autoShowBuildDeckEnable)
                                    {
                                        // Cleared before use so the auto dialog opens only on this
                                        // first load; an unknown product id opens nothing.
                                        _autoShowBuildDeckEnable = false;
                                        BuildDeckProductInfo productInfo = Wizard.Data.BuildDeckPurchaseInfo.GetProductInfo(_autoShowBuildDeckProductId);
                                        if (productInfo != null)
                                        {
                                            createBuildDeckSelectBuyMeansDialog(productInfo);
                                        }
                                    }
                                });
                        }));
                }));
        }

        private List<int> GetSeriesIdList()
        {
            // Keeps the order of seriesList, which the drumroll indexes rely on.
            return Wizard.Data.BuildDeckPurchaseInfo.seriesList.ConvertAll((BuildDeckSeriesPurchaseInfo info) => { return info._seriesId; });
        }

        private Dictionary<int, BaseSeriesData> GetSeriesDataDictionary()
        {
            // Copies the master table into a dictionary of the base type that loadSeriesImages
            // takes; keys come from a dictionary, so Add cannot meet a duplicate.
            Dictionary<int, BaseSeriesData> retDictionary = new Dictionary<int, BaseSeriesData>();

            foreach (KeyValuePair<int, BuildDeckSeries> data in Wizard.Data.Master.BuildDeckSeriesIdDic)
            {
                retDictionary.Add(data.Key, data.Value);
            }

            return retDictionary;
        }

        private void onSelectSeries(int seriesIndex)
        {
            onSelectSeries(seriesIndex, null);
        }

        private void onSelectSeries(int seriesIndex, System.Action onFinish)
        {
            // seriesIndex is a drumroll position and indexes seriesList directly.
            BuildDeckSeriesPurchaseInfo seriesInfo = Wizard.Data.BuildDeckPurchaseInfo.seriesList[seriesIndex];
            _selectSeriesInfo = seriesInfo;

            _titleLogoTexture.mainTexture = _seriesTitleImageList[seriesIndex];
            _labelSeriesDescription.text = seriesInfo._introduction;

            // && シリーズ報酬ボタン
            if (seriesInfo.SeriesRewardList.Count > 0)
            {
                _btnSeriesRewards.gameObject.SetActive(true);
                _btnSeriesRewards.onClick.Clear();
                // Cleared first so the button holds only the handler for the series now shown.
                _btnSeriesRewards.onClick.Add(new EventDelegate(() => { this.OnClickSeriesRewardButton(seriesIndex); }));
            }
            else
            {
                _btnSeriesRewards.gameObject.SetActive(false);
            }

            // _cacheSeriesIdList stores series ids, which DeleteCacheSeriesByCashIndex compares
            // with _seriesId.
            int cacheIndex = _cacheSeriesIdList.IndexOf(seriesInfo._seriesId);
            // A cached series only gains a selection count and rebuilds its list; nothing is
            // loaded.
            if (cacheIndex != -1)
            {
                _cacheRefCountList[cacheIndex]++;
                ResetProductListScroll(seriesInfo.productList.Count);
                onFinish.Call();
                return;
            }

            // At four cached series, the one with the fewest selections is evicted before adding;
            // the strict comparison keeps the earliest on ties, so counts [3,1,2,1] evict index 1.
            if (_cacheSeriesIdList.Count >= 4)
            {
                int min_count = _cacheRefCountList[0];
                int min_count_index = 0;
                for (int i = 1; i < _cacheRefCountList.Count; i++)
                {
                    if (min_count > _cacheRefCountList[i])
                    {

                        min_count = _cacheRefCountList[i];
                        min_count_index = i;
                    }
                }
                DeleteCacheSeriesByCashIndex(min_count_index);
            }

            // The list is reset only if the player has not moved to another series during the
            // load, but the series is cached and onFinish runs either way.
            StartCoroutine(loadBuildDecks(() =>
                {
                    if (_selectSeriesInfo == seriesInfo)
                    {
                        ResetProductListScroll(seriesInfo.productList.Count);
                    }
                    _cacheSeriesIdList.Add(seriesInfo._seriesId);
                    _cacheRefCountList.Add(1);
                    onFinish.Call();
                }));
        }

        private void DeleteCacheSeriesByCashIndex(int cacheIndex)
        {
            // Rebuilds the thumbnail paths used by loadBuildDecks so the same asset group can be
            // released.
            List<string> resourceList = new List<string>();

            BuildDeckSeriesPurchaseInfo seriesInfo = Wizard.Data.BuildDeckPurchaseInfo.seriesList.Find((m) =>
                {
                    return m._seriesId == _cacheSeriesIdList[cacheIndex];
                });

            // If the series is no longer listed, an empty path list is released and the cache
            // entries are still removed.
            if (seriesInfo != null)
            {
                for (int i = 0; i < seriesInfo.productList.Count; i++)
                {
                    resourceList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(seriesInfo.productList[i].saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail, false));
                }
            }

            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(resourceList);
            // _cacheSeriesIdList and _cacheRefCountList are parallel and must be removed at the
            // same index.
            _cacheSeriesIdList.RemoveAt(cacheIndex);
            _cacheRefCountList.RemoveAt(cacheIndex);

            for (int i = 0; i < resourceList.Count; i++)
            {
                _cacheResourceList.Remove(resourceList[i]);
            }
        }

        private IEnumerator loadBuildDecks(System.Action callBack = null)
        {
            // Reads _selectSeriesInfo, so onSelectSeries must set it before starting this
            // coroutine.
            UIManager.GetInstance().createInSceneCenterLoading();
            List<string> listResource = new List<string>();
            List<BuildDeckProductInfo>  productList = this._selectSeriesInfo.productList;
            for (int i = 0; i < productList.Count; ++i)
            {
                listResource.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(productList[i].saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail, false));
            }

            // Waits for every thumbnail of the series before closing the loading indicator.
            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(listResource));
            UIManager.GetInstance().closeInSceneCenterLoading();

            // Paths are recorded so an eviction can later remove them from _cacheResourceList.
            for (int i = 0; i < listResource.Count; i++)
            {
                _cacheResourceList.Add(listResource[i]);
            }

            callBack.Call();
            yield break;
        }

        protected override void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
        {
            // Scroll items can be built before any series is chosen; they are left as they are
            // until then.
            if (_selectSeriesInfo == null) return;
            // Slots beyond the product list, or before it, are hidden; with three products,
            // realIndex 3 is hidden.
            if (realIndex >= _selectSeriesInfo.productList.Count || realIndex < 0)
            {
                go.SetActive(false);
                return;
            }
            go.SetActive(true);
            BuildDeckPlate plate = go.GetComponent<BuildDeckPlate>();

            // The handler is bound by method name, so onPushBuyButton must keep that name and its
            // single plate parameter.
            EventDelegate callBack = new EventDelegate(this, "onPushBuyButton");
            callBack.parameters[0].value = plate;
            plate.SetData(_selectSeriesInfo.productList[realIndex], callBack, () => { _onTapBuildDeckImage(plate);});
        }

        /// && 詳細ポップアップを表示
        private void _onTapBuildDeckImage(BuildDeckPlate plate)
        {
            // Only one detail dialog opens at a time while _dialogProductDetail is set.
            if (this._dialogProductDetail != null) return;

            this._dialogProductDetail = UIManager.GetInstance().CreateDialogClose();
            this._dialogProductDetail.SetSize(DialogBase.Size.M);
            this._dialogProductDetail.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_003_Title"));
            this._dialogProductDetail.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            this._dialogProductDetail.gameObject.layer = LayerMask.NameToLayer(LAYER_DIALOG_PRODUCT_DETAIL);
            this._dialogProductDetail.SetBackViewLayer(LayerMask.NameToLayer(LAYER_DIALOG_PRODUCT_DETAIL));
            this._dialogProductDetail.SetDepthAndSortingOrder(DEPTH_DIALOG_PRODUCT_DETAIL, SORTODER_DIALOG_PRODUCT_DETAIL);
            var buildDeckWindow = UnityEngine.Object.Instantiate(_prefabDialogBuildDeckDetail).GetComponent<BuildDeckDetailWindow>();
            _dialogProductDetail.SetObj(buildDeckWindow.gameObject);
            // The shared card list lets cards in the shown deck be inspected.
            buildDeckWindow.SetSingleData(this._uiCardListClass, plate.ProductInfo);
            this._dialogProductDetail.OnClose = buildDeckWindow.OnCloseWindow;
        }

        void onPushBuyButton(BuildDeckPlate plate)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Remembered so the reload after purchase can refresh this plate.
            _selectPlate = plate;
            createBuildDeckSelectBuyMeansDialog(plate.ProductInfo);
        }

        /// && シリーズ報酬表示
        void OnClickSeriesRewardButton(int seriesIndex)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            BuildDeckSeriesPurchaseInfo seriesInfo = Wizard.Data.BuildDeckPurchaseInfo.seriesList[seriesIndex];
            // Passes the shared card detail so the dialog can show reward cards.
            DialogBase dialog = PurchaseRewardDialog.Create(seriesInfo.SeriesRewardList, _cardDetail);
            dialog.SetLayer(LAYER_DIALOG_PURCHASE_REWARD);
            dialog.SetDepthAndSortingOrder(DEPTH_DIALOG_PURCHASE_REWARD, SORTODER_DIALOG_PURCHASE_REWARD);
        }

        void createBuildDeckSelectBuyMeansDialog(BuildDeckProductInfo pInfo)
        {
            // Ignores further taps while a buy means dialog is open.
            if (_dialogSelectBuyMeans != null)
            {
                return;
            }

            _dialogSelectBuyMeans = _createBaseDialogForSelectBuyMeans(pInfo.saleInfo);

            BuildDeckSelectBuyMeansDialog selectBuyMeansDialog = (UnityEngine.Object.Instantiate(_prefabDialogSelectBuyMeans) as GameObject).GetComponent<BuildDeckSelectBuyMeansDialog>();
            _dialogSelectBuyMeans.SetObj(selectBuyMeansDialog.gameObject);

            System.Action  onPushBuyCrystalBtnCallBack = null,  onPushBuyRupyBtnCallBack = null;

            // Free products get a single button that buys straight away with no confirm dialog.
            if (pInfo.saleInfo.isFree)
            {
                _dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                _dialogSelectBuyMeans.SetButtonText(Wizard.Data.SystemText.Get("Shop_0082"));
                _dialogSelectBuyMeans.onPushButton1 = () =>
                {
                    _purchaseProductInfo = pInfo;
                    UIManager.GetInstance().createInSceneCenterLoading();
                    StartBuyBuildDeck(ShopCommonUtility.SalesType.free, pInfo.product_id);
                };
            }
            else
            {
                _dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.NONE);
                // Paid products leave the buttons to BuildDeckSelectBuyMeansDialog, which calls
                // one of these two callbacks; each routes through a confirm dialog before buying.
                onPushBuyCrystalBtnCallBack = delegate()
                {
                    _purchaseProductInfo = pInfo;

                    _createPurchaseConfirmDialog(pInfo.saleInfo, ShopCommonUtility.SalesType.crystal, () => { StartBuyBuildDeck(ShopCommonUtility.SalesType.crystal, pInfo.product_id); });
                };

                onPushBuyRupyBtnCallBack = delegate()
                {
                    _purchaseProductInfo = pInfo;
                    _createPurchaseConfirmDialog(pInfo.saleInfo, ShopCommonUtility.SalesType.rupy, () => { StartBuyBuildDeck(ShopCommonUtility.SalesType.rupy, pInfo.product_id); });
                };
            }
            // For free products both callbacks are passed as null.
            selectBuyMeansDialog.Init(pInfo, _dialogSelectBuyMeans, onPushBuyCrystalBtnCallBack, onPushBuyRupyBtnCallBack);
        }

        DialogBase _createBaseDialogForSelectBuyMeans(ShopCommonSaleInfo info)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_001_Title"));
            dialog.SetReturnMsg();
            return dialog;
        }

        void _createPurchaseConfirmDialog(ShopCommonSaleInfo info, ShopCommonUtility.SalesType costType, System.Action  buyApiFunc)
        {
            if (_dialogPurchaseConfirm != null)
            {
                return;
            }
            
            // When the cost cannot be met, the callback opens the crystal shortage popup, but only
            // if none is already open.
            bool isHaveEnoughCost = ShopCommonUtility.IsHaveEnoughCost(info, costType, () =>
                {
                    if (_dialogCrystalShortage == null) _dialogCrystalShortage = ShopCommonUtility.CreateCrystalShortagePopup();
                });

            if (isHaveEnoughCost)
            {
                // Requires _purchaseProductInfo to be set by the caller; a product with
                // non-rotation cards gets the Shop_0139 text as a warning in the confirm popup.
                string errorMessage = !_purchaseProductInfo.ContainsOnlyRotationCards() ? "Shop_0139" : null;
                _dialogPurchaseConfirm = ShopCommonUtility.CreatePurchaseConfirmPopup(info, costType, _prefabDialogPurchaseConfirm, buyApiFunc, errorMessage);
                _dialogPurchaseConfirm.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_002_Title"));
            }
        }

        void _OnFailurePurchase(NetworkTask.ResultCode code)
        {
            // Only clears the request state; the series list is not reloaded.
            _isBuyConnect = false;
            UIManager.GetInstance().closeInSceneCenterLoading();
        }

        void _OnResultCodeError(int code)
        {
            _isBuyConnect = false;
            UIManager.GetInstance().closeInSceneCenterLoading();
            // A result code error also reloads currency counts and the series list, because the
            // server state may differ from what is shown.
            _ReloadBuildDeckInfo();
            return;
        }

        void onSuccessPurchase(NetworkTask.ResultCode error)
        {
            _isBuyConnect = false;

            if (_purchaseProductInfo != null)
            {
                // Saved so the next visit preselects this series.
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_DECK_SERIES_ID, _selectSeriesInfo._seriesId);

                var dialog = UIManager.GetInstance().CreateDialogClose();
                string message = string.Empty;

                //シリーズ報酬がもらえる場合は専用のテキストを表示する
                if (_buyTask._seriesRewardList.Count > 0) 
                {
                    message = Wizard.Data.SystemText.Get("Shop_0144", _purchaseProductInfo.saleInfo.name.Replace("\n", string.Empty));
                }
                else
                {
                    message = Wizard.Data.SystemText.Get("Shop_0124", _purchaseProductInfo.saleInfo.name.Replace("\n", string.Empty));
                }

                dialog.SetText(message, false);
                dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_004_Title"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.SetButtonText(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_001_Button"));

                // Copied now because _ReloadBuildDeckInfo below clears _purchaseProductInfo before
                // the player may press this button.
                _purchaseDeckName = _purchaseProductInfo.saleInfo.name;
                _purchaseDeckClassId = _purchaseProductInfo.leader_id;
                _purchaseDeckCardIds = _purchaseProductInfo.CardIdList;

                // The blue button leads on to format choice; cancel just closes.
                dialog.onPushButton1 = OpenSelectFormatDialog;
            }

            // Runs after every success so the owned state and currency counts are refreshed.
            _ReloadBuildDeckInfo();
        }

        void OpenSelectFormatDialog()
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            var systemText = Wizard.Data.SystemText;
            dialog.SetText(systemText.Get("Shop_0138"), false);
            dialog.SetTitleLabel(systemText.Get("Dia_BuyBuildDeck_004_Title"));
            dialog.AddButton(DialogBase.ButtonType.Blue, true, systemText.Get("Common_0155"));
            dialog.AddButton(DialogBase.ButtonType.Blue, true, systemText.Get("Common_0154"));
            // Reads _deckCreateFormat at call time, so each button sets the format before calling
            // it.
            System.Action checkEmptyDeck = () =>
            {
                var task = new EmptyDeckInfoTask();
                task.SetParameter(_deckCreateFormat);
                StartCoroutine(NetworkManager.Connect(task, OnSuccessDeckListCheck));
            };

            // The first button picks Unlimited and the second Rotation.
            dialog.onPushButton1 = () =>
            {
                this._deckCreateFormat = Format.Unlimited;
                checkEmptyDeck();
            };

            dialog.onPushButton2 = () =>
            {
                this._deckCreateFormat = Format.Rotation;
                checkEmptyDeck();
            };
        }

        void OnSuccessDeckListCheck(NetworkTask.ResultCode errorcode)
        {
            // Filled by EmptyDeckInfoTask for the format chosen in OpenSelectFormatDialog.
            if (Wizard.Data.EmptyDeckInfo.CanDeckCreate)
            {
                SetUpDeckDataAndChangeViewDeckEdit();
            }
            else
            {
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetText(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_005_Body"), false);
                dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_005_Title"));

                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                dialog.SetButtonText(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_005_Button"));
                dialog.onPushButton1 = () =>
                    {
                        var param = new UIManager.ChangeViewSceneParam() { IsUpdateFooterMenuTexture = true };
                        // With no free deck slot the player is sent to the deck list of the chosen
                        // format.
                        DeckListUI.ChangeSceneToDeckList(_deckCreateFormat, param);
                    };
            }
        }

        void SetUpDeckDataAndChangeViewDeckEdit()
        {
            // The bought deck is built from the copied class id and card ids and marked complete.
            DeckData buildDeck = new DeckData(Format.Max, false);
            buildDeck.SetDeckClassID(_purchaseDeckClassId);
            buildDeck.SetDeckSleeveID(3000011);
            buildDeck.SetDeckIsComplete(true);
            buildDeck.SetCardIdList(_purchaseDeckCardIds);

            // The empty slot found by the server check is fetched for the chosen format and passed
            // to deck edit with the bought deck.
            DeckData emptyDeckData = GameMgr.GetIns().GetDataMgr().GetCustomDeck_UsingDeckId(Wizard.Data.EmptyDeckInfo.EmptyDeckID, _deckCreateFormat);
            DeckCardEditUI.SetBuildDeckEditParameter(buildDeck, _purchaseDeckName, emptyDeckData);
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit);
        }

        void _ReloadBuildDeckInfo()
        {
            // Refreshes both currency counts through the menu when it exists, otherwise only the
            // crystal count.
            if (MyPageMenu.Instance != null)
            {
                MyPageMenu.Instance.UpdateCrystalCount();
                MyPageMenu.Instance.UpdateRupyCount();
            }
            else { UIManager.GetInstance().UpDateCrystalNum(); }

            // A copy is kept so the list can be compared with the refreshed one by position.
            var oldSeriesList = new List<BuildDeckSeriesPurchaseInfo>(Wizard.Data.BuildDeckPurchaseInfo.seriesList);

            StartGetBuildDeckInfo((e) =>
                {
                    bool isNewSeries = false;
                    
                    List<BuildDeckSeriesPurchaseInfo> seriesList = Wizard.Data.BuildDeckPurchaseInfo.seriesList;

                    // Any id that differs at a position marks the series list as changed; old
                    // [10,20] and new [10,20,30] differ at index 2.
                    for (int i = 0; i < seriesList.Count; i++)
                    {
                        /// && シリーズに追加があるかどうか
                        if (i >= oldSeriesList.Count || oldSeriesList[i]._seriesId != seriesList[i]._seriesId)
                        {
                            isNewSeries = true;
                        }

                        // Requires _selectSeriesInfo to be set, which it is once a purchase has
                        // run.
                        if (seriesList[i]._seriesId == _selectSeriesInfo._seriesId)
                        {
                            if (_selectPlate != null)
                            {
                                // If the plate still shows the bought product, only that plate is
                                // rebuilt from the refreshed product data.
                                if (_selectPlate.ProductInfo.product_id == _purchaseProductInfo.product_id)
                                {
                                    _selectSeriesInfo = seriesList[i];

                                    int index = _selectSeriesInfo.productList.FindIndex((p) =>
                                            {
                                                return p.product_id == _selectPlate.ProductInfo.product_id;
                                            });

                                    OnInitializeItem(_selectPlate.gameObject, DEFAULT_INDEX, index);
                                }
                                else/// && ボタン押下後、ローカルがタグ遷移している場合はSelectシリーズを再検査しボタンを変更する必要がある
                                {
                                    // Otherwise the plate now shows another product, so the whole
                                    // series is selected again to refresh its buttons.
                                    onSelectSeries(i);
                                }
                            }
                            else/// && ボタン押下後、ローカルがタグ遷移している場合はSelectシリーズを再検査しボタンを変更する必要がある
                            {
                                onSelectSeries(i);
                            }
                        }
                    }

                    // A shorter new list is caught here, since the loop above only walks the new
                    // list.
                    if (oldSeriesList.Count != seriesList.Count) isNewSeries = true;

                    // Purchase state ends here; the deck name, class and card copies stay for the
                    // edit step.
                    _purchaseProductInfo = null;
                    _selectPlate = null;

                    /// && シリーズに新しい物がある場合 リローディング
                    if (isNewSeries)
                    {
                        // A changed series list rebuilds the drumroll and selects the first
                        // series, dropping the previous selection.
                        List<int> seriesIdList = GetSeriesIdList();
                        Dictionary<int, BaseSeriesData> seriesDataTable = GetSeriesDataDictionary();
                        StartCoroutine(loadSeriesImages(Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeck, seriesIdList, seriesDataTable, () =>
                            {
                                List<ShopDrumrollScrollManager.DrumrollItem> drumrollItems = _drumrollSeriesImageList.ConvertAll((tex) => new ShopDrumrollScrollManager.DrumrollItem(tex, false, false));
                                StartCoroutine(_drumrollManager.CreateDrumrollScroll_Coroutine(drumrollItems, DEFAULT_INDEX, onSelectSeries, () =>
                                    {
                                        onSelectSeries(DEFAULT_INDEX);
                                        // Closes the loading indicator opened for the purchase
                                        // only after the rebuilt series is loaded.
                                        UIManager.GetInstance().closeInSceneCenterLoading();
                                    }));
                            }));
                    }
                    else
                    {
                        UIManager.GetInstance().closeInSceneCenterLoading();
                    }
                });
        }
    }
}
