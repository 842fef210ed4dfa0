/*
 * Drives in-app purchases as one persistent Unity component that sits between the game server, the
 * platform store wrapper `Payment` and the shop UI. Start-up runs in stages: `initialize` fetches
 * the server item list, then `Payment.initialize` is called with this instance as the callback,
 * `evInitializeSucceeded` requests store details and `evGetProductListSucceeded` fills the price
 * tables. A purchase starts in `purchaceStart`, which asks the server before
 * `Payment.purchaseProduct` is called. Store purchases collect in `lastSucceededPurchases` until
 * `OnFinishSuccess` asks the store to consume them. `inProcessingPurchaseTransaction` blocks
 * overlapping purchases and re-initialization, and most failure, cancel and consume callbacks
 * clear it. Listeners attach through the public events, which `initialize` and `finalize` wipe.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;
using static Cute.Toolbox;

public class PaymentImpl : PaymentBase, IPaymentCallback
{
    public enum PaymentOriginalScreen
    {
        SHOP_PLUS,
        MYPAGE,
        NONE
    }

    /// <summary>
    /// `initialize` recreates this list empty; its contents go as an array to
    /// `Payment.getProductList` once the store reports initialization.
    /// </summary>
    public List<string> ProductIdList;

    public List<string> IdList;

    /// <summary>
    /// Keyed by store product id and rebuilt on each product list; the raw price goes here and the
    /// display-formatted price goes in `FormatProductPriceList`.
    /// </summary>
    public Dictionary<string, string> ProductPriceList;

    public Dictionary<string, string> FormatProductPriceList;

    public Dictionary<string, string> ProductNameList;

    public Dictionary<string, string> ProductTextList;

    public Dictionary<string, string> ProductPurchaseLimitList;

    public Dictionary<string, string> ProductPurchaseNumberList;

    public Dictionary<string, string> ProductCsvIdList;

    public Dictionary<string, string> ProductImageNameList;

    public Dictionary<string, bool> ProductIsSpecialShop;

    public Dictionary<string, int> ProductCurrentPurchaseCount;

    public Dictionary<string, int> ProductPurchaseLimitCount;

    public Dictionary<string, string> ProductEndTime;

    /// <summary>
    /// In `checkTimeOut`, only `SHOP_PLUS` makes a product-list timeout open a dialog.
    /// </summary>
    public PaymentOriginalScreen PaymentFromScreen;

    /// <summary>
    /// The latest product details from the store; `getSkuInfo` searches this list, so lookups need
    /// a product list to have arrived first.
    /// </summary>
    public List<PaymentSkuInfo> skuInfos;

    /// <summary>
    /// Set by `purchaceStart` and `evPurchaseSucceeded`; used for cancel reports and for the
    /// product name in the result popups.
    /// </summary>
    public string selectedStoreProductId;

    /// <summary>
    /// Decremented once per consume success and never taken below zero.
    /// </summary>
    public int resumePurchaseTransactionCount;

    /// <summary>
    /// While this is set, `evGetProductListSucceeded` leaves the loading indicator up; the iOS
    /// consume callback clears it.
    /// </summary>
    public bool inProcessingResumePurchaseTransaction;

    public bool inProcessingPurchaseTransaction;

    /// <summary>
    /// Purchases the store has reported but that are not yet consumed; a consume success empties
    /// it.
    /// </summary>
    public List<PaymentPurchase> lastSucceededPurchases = new List<PaymentPurchase>();

    public bool isPaymentListErrorDialogOpen;

    /// <summary>
    /// Reset per purchase; once set, a later `evPurchaseFailed` sends its cancel report but shows
    /// no failure message.
    /// </summary>
    private bool _receivePaymentSuccess;

    /// <summary>
    /// Reset per purchase; makes `evPurchaseFailed` send at most one cancel report per purchase.
    /// </summary>
    private bool _receivePaymentCancel;
    public string StoreProductCountryCode { get; private set; }

    public string StoreProductCurrencyCode { get; private set; }

    public event System.Action ProductListSucceeded;

    public event System.Action ProductListFailed;

    public event System.Action<string> FinishFailureEvent;

    public event System.Action<NetworkTask.ResultCode> purchaseFinishSuccessEvent;

    public event System.Action<NetworkTask.ResultCode> purchaseFinishHttpErrorEvent;

    public event System.Action<int> purchaseFinishResultCodeErrorEvent;

    public event System.Action purchaseRetryResultEvent;

    public event System.Action ConsumePurchaseSucceeded;

    public PaymentUI paymentUI { get; private set; }

    private static PaymentImpl instance;

    /// <summary>
    /// While this is true, `Update` advances `timer` every frame through `checkTimeOut`.
    /// </summary>
    private bool isCountTime;

    private bool isCountTimeForProductListInit;

    private float timer;

    /// <summary>
    /// `AddComponent` runs `Awake` at once on the new active object, so `paymentUI` exists by the
    /// time `GetInstance` returns.
    /// </summary>
    private void Awake()
    {
        if (paymentUI == null)

			{
				paymentUI = new PaymentUI();
			}
    }

    private void Update()
    {
        if (isCountTime)
        {
            checkTimeOut();
        }
    }

    /// <summary>
    /// The first call builds a GameObject that survives scene loads and attaches this component;
    /// later calls return that same instance.
    /// </summary>
    public static PaymentImpl GetInstance()
    {
        if (instance == null)
        {
            GameObject gameObject = new GameObject("PaymentImpl");
            DontDestroyOnLoad(gameObject);
            instance = gameObject.AddComponent<PaymentImpl>();
        }

        return instance;
    }

    /// <summary>
    /// Handles an HTTP failure of the server item-list request by logging only.
    /// </summary>
    private void OnItemListFailure(NetworkTask.ResultCode code)
    {
        Debug.LogError("OnItemListFailure" + code.ToString());
        Debug.LogError("プロダクトIDリストリクエストが失敗しました。やり直してください。");
    }

    /// <summary>
    /// Handles a server result-code error on the item-list request by logging and raising
    /// `ProductListFailed`.
    /// </summary>
    private void OnItemListResultCodeError(int code)
    {
        Debug.LogError("OnItemListResultCodeError" + code.ToString());
        ProductListFailed.Call();
    }

    /// <summary>
    /// Gathers the product id of every pending purchase and the order id of the first one (empty
    /// when there are none), then asks the store to consume them. For example, pending A then B
    /// gives ids {A, B} and A's order id.
    /// </summary>
    private void OnFinishSuccess(NetworkTask.ResultCode code)
    {
        string[] array = new string[lastSucceededPurchases.Count];
        for (int i = 0; i < lastSucceededPurchases.Count; i++)
        {
            array[i] = lastSucceededPurchases[i].getProductId();
        }

        string orderId = ((lastSucceededPurchases.Count <= 0) ? string.Empty : lastSucceededPurchases[0].getOrderId());

        Payment.consumePurchase(array, orderId);
    }

    /// <summary>
    /// Ends a purchase after an HTTP error: stops loading, notifies `purchaseFinishHttpErrorEvent`
    /// subscribers and releases the purchase guard.
    /// </summary>
    private void OnFinishFailure(NetworkTask.ResultCode code)
    {
        paymentUI.StopLoading();
        Debug.LogError("OnFinishFailure:" + code.ToString());

        if (this.purchaseFinishHttpErrorEvent != null) 
		{
            this.purchaseFinishHttpErrorEvent(code);
        }

        this.inProcessingPurchaseTransaction = false;
    }

    private void OnFinishResultCodeError(int resultCode)
    {
        paymentUI.StopLoading();
        Debug.LogError("OnFinishResultCodeError" + resultCode.ToString());
        Debug.LogError("チェック不正です。");

        if (purchaseFinishResultCodeErrorEvent != null) {
            purchaseFinishResultCodeErrorEvent(resultCode);
		}

        this.inProcessingPurchaseTransaction = false;
    }

    /// <summary>
    /// Second start-up stage, which requests store details for every id in `ProductIdList`.
    /// </summary>
    public void evInitializeSucceeded()
    {
        paymentUI.StopLoading();
        Payment.getProductList(ProductIdList.ToArray());
    }

    /// <summary>
    /// Reports the error to the server through a log task. `ProductListFailed` is raised only from
    /// that task's success callback.
    /// </summary>
    public void evInitializeFailed(string error)
    {
        paymentUI.StopLoading();
        PaymentSendLogTask task = new PaymentSendLogTask();
        task.SetParameter("evInitializeFailed", error);
        base.StartCoroutine(Toolbox.NetworkManager.Connect(task, delegate
        {
            ProductListFailed.Call();
        }, null, null, true, false, true));
    }

    /// <summary>
    /// Ignored while a battle manager instance exists. Otherwise it records the purchase and sets
    /// the success flag. The purchase guard stays set here until a finish or consume callback
    /// clears it.
    /// </summary>
    public void evPurchaseSucceeded(PaymentPurchase purchase)
    {
        if (BattleMgrBase.GetIns() != null)
        {
            return;
        }

        paymentUI.StopLoading();
        _receivePaymentSuccess = true;
        lastSucceededPurchases.Add(purchase);
        selectedStoreProductId = purchase.getProductId();

    }

    /// <summary>
    /// Ignored during battle, and after the first failure of a purchase. The first failure sends a
    /// cancel report. After the server answers, the failure message is shown only if no success has
    /// arrived. A `FinishFailureEvent` subscriber replaces the default dialog. The guard is
    /// released at once, without waiting for the server.
    /// </summary>
    public void evPurchaseFailed(string error)
    {
        if (BattleMgrBase.GetIns() != null)
        {
            return;
        }

        paymentUI.StopLoading();
        string message = paymentUI.GetText("Shop_0072");
        if (_receivePaymentCancel)
        {
            return;
        }

        _receivePaymentCancel = true;

        PaymentCancelTask task = new PaymentCancelTask();
        task.SetParameter(getSkuInfo(GetInstance().selectedStoreProductId), error);
        base.StartCoroutine(Toolbox.NetworkManager.Connect(task, delegate
        {
            if (!_receivePaymentSuccess)
            {
                if (this.FinishFailureEvent != null) {
                    this.FinishFailureEvent(message);
				}
                else {
                    paymentUI.PurchaseFailed(string.Empty, 0, 0);
				}
			}
        }, delegate
        {
        }, delegate(int code)
        {
            Debug.LogError("OnPurchaseFailedCancelTaskResultCodeError" + code.ToString());
        }, true, false, true));
        this.inProcessingPurchaseTransaction = false;
    }
    /// <summary>
    /// Like `evPurchaseFailed`, but with no battle check or duplicate check, and the cancel message
    /// is shown whenever the server accepts the report.
    /// </summary>
    public void evPurchaseCancelled(string error)
	{
        paymentUI.StopLoading();
        string message = paymentUI.GetText("Shop_0073");

        PaymentCancelTask task = new PaymentCancelTask();
        task.SetParameter(getSkuInfo(GetInstance().selectedStoreProductId), error);
        base.StartCoroutine(Toolbox.NetworkManager.Connect(task, delegate
        {
            if (this.FinishFailureEvent != null)
            {
                this.FinishFailureEvent(message);
            }
            else
            {
                paymentUI.PurchaseCancelled(string.Empty, 0, 0);
            }
        }, delegate
        {
        }, delegate(int code)
        {
            Debug.LogError("OnCancelResultCodeError" + code.ToString());
        }, true, false, true));
        this.inProcessingPurchaseTransaction = false;
    }

    /// <summary>
    /// Rebuilds both price tables from the store list. `Dictionary.Add` throws on a product id that
    /// appears twice. Both region properties end with the `currencyCode` of the last entry, and
    /// each non-empty value is saved to preferences. An empty list empties the tables and leaves
    /// the codes unchanged.
    /// </summary>
    public void evGetProductListSucceeded(List<PaymentSkuInfo> infos)
    {
        skuInfos = infos;
        ProductPriceList.Clear();
        FormatProductPriceList.Clear();
        for (int i = 0; i < infos.Count; i++)
        {
            ProductPriceList.Add(infos[i].productId, infos[i].price);
            FormatProductPriceList.Add(infos[i].productId, infos[i].formattedPrice);
            StoreProductCountryCode = infos[i].currencyCode;
            StoreProductCurrencyCode = infos[i].currencyCode;
            if (!string.IsNullOrEmpty(StoreProductCountryCode))
            {
                Wizard.PlayerPrefsWrapper.SetValue(Wizard.PlayerPrefsWrapper.CURRENT_REGION_CODE, StoreProductCountryCode);
            }
        }

        // During a resume transaction the loading indicator is left showing for the resume flow.
        if (!this.inProcessingResumePurchaseTransaction)
        {
            paymentUI.StopLoading();
        }
    }

    /// <summary>
    /// Logs the failure to the server, raises `ProductListFailed` when that request succeeds, and
    /// releases the purchase guard.
    /// </summary>
    public void evGetProductListFailed(string error)
    {
        paymentUI.StopLoading();
        PaymentSendLogTask task = new PaymentSendLogTask();
        task.SetParameter("evGetProductListFailed", error);
        base.StartCoroutine(Toolbox.NetworkManager.Connect(task, delegate
        {
            ProductListFailed.Call();
        }, null, null, true, false, true));
        this.inProcessingPurchaseTransaction = false;
    }

    /// <summary>
    /// Completes a purchase. It lowers the resume count (1 becomes 0, 0 stays 0), drops the pending
    /// purchases, notifies listeners and releases the guard.
    /// </summary>
    public void evConsumePurchaseSucceeded(PaymentPurchase purchase)
    {
        paymentUI.StopLoading();

        if (resumePurchaseTransactionCount > 0)
        {
            resumePurchaseTransactionCount--;
        }

        lastSucceededPurchases.Clear();
        ConsumePurchaseSucceeded.Call();
        this.inProcessingPurchaseTransaction = false;
    }

    /// <summary>
    /// Only logs the failure to the server; `lastSucceededPurchases` keeps its entries.
    /// </summary>
    public void evConsumePurchaseFailed(string error)
    {
        paymentUI.StopLoading();
        PaymentSendLogTask task = new PaymentSendLogTask();
        task.SetParameter("evConsumePurchaseFailed", error);
        base.StartCoroutine(Toolbox.NetworkManager.Connect(task, null, null, null, true, false, true));
        this.inProcessingPurchaseTransaction = false;
    }

    /// <summary>
    /// Same as `evConsumePurchaseSucceeded`, except that a positive resume count also clears the
    /// resume flag. A count of 2 becomes 1 with the flag cleared; a count of 0 leaves the flag as
    /// it was.
    /// </summary>
    public void evConsumePurchaseSucceedediOS()
    {
        paymentUI.StopLoading();
        if (resumePurchaseTransactionCount > 0)
        {
            int num = resumePurchaseTransactionCount - 1;
            resumePurchaseTransactionCount = num;
            inProcessingResumePurchaseTransaction = false;
        }

        lastSucceededPurchases.Clear();
        ConsumePurchaseSucceeded.Call();
        this.inProcessingPurchaseTransaction = false;
    }

    /// <summary>
    /// A `purchaseFinishSuccessEvent` subscriber replaces the default result dialog. If the id is
    /// missing, `TryGetValue` overwrites the empty string with null.
    /// </summary>
    public void TryToShowBuyResultPopUp(int amount, int sum)
    {
        if (purchaseFinishSuccessEvent != null)
        {
            purchaseFinishSuccessEvent(NetworkTask.ResultCode.Success);
        }
        else
        {
            string value = string.Empty;
            ProductNameList.TryGetValue(selectedStoreProductId, out value);
            paymentUI.PurchaseFinished(value, amount, sum);
        }
    }

    /// <summary>
    /// Always shows the default result dialog with zero amounts, then notifies
    /// `purchaseRetryResultEvent` subscribers.
    /// </summary>
    public void TryToShowBuyResultPopUpSecond()
    {
        string value = string.Empty;
        ProductNameList.TryGetValue(selectedStoreProductId, out value);
        paymentUI.PurchaseFinished(value, 0, 0);
        if (this.purchaseRetryResultEvent != null)
        {
            this.purchaseRetryResultEvent();
        }
    }

    /// <summary>
    /// A second call is ignored until the guard is released. The server must approve the start
    /// before the store purchase opens. Alert agreement is kept only on calls that come from the
    /// alert path.
    /// </summary>
    public override void purchaceStart(string storeProductId, bool isFromAlert = false)
    {
        if (this.inProcessingPurchaseTransaction)
        {
            return;
        }

        inProcessingPurchaseTransaction = true;

        _receivePaymentSuccess = false;
        _receivePaymentCancel = false;
        bool isAlertOn = Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.PURCHASE_ALERT);
		if (!isFromAlert) {
			this.IsAlertAgree = false;
		}

        PaymentStartTask task2 = new PaymentStartTask();
        task2.SetParameter(this.getSkuInfo(storeProductId), IsAlertAgree, isAlertOn);
        // Result-code popups are suppressed so that the error delegate below can handle code 329
        // itself.
        task2.SkipAllCuteResultCodeCheckErrorPopup();
        base.StartCoroutine(Toolbox.NetworkManager.Connect(task2, delegate
        {
            Payment.purchaseProduct(storeProductId);
        }, delegate
        {
            this.inProcessingPurchaseTransaction = false;
        }, delegate (int code)
        {
            this.inProcessingPurchaseTransaction = false;
            // With the alert preference on, the user must press the dialog button before the start
            // is retried through `CallPaymentStartFromAlert`. With the preference off, the retry
            // happens immediately.
            if (code == 329)
            {
                if (isAlertOn)
                {
                    Wizard.SystemText systemText = Wizard.Data.SystemText;
                    DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
                    dialogBase.SetSize(DialogBase.Size.S);
                    dialogBase.SetTitleLabel(systemText.Get("ErrorHeader_0329"));
                    dialogBase.SetText(systemText.Get("Error_0329"), false);
                    dialogBase.SetButtonText(systemText.Get("Shop_0082"), null, null);
                    dialogBase.SetFadeButtonEnabled(false);
                    dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                    dialogBase.SetPanelDepth(6000);
                    dialogBase.SetPanelSortingOrder(2);
                    dialogBase.SetButtonDelegate(new EventDelegate(() =>
                    {
                        CallPaymentStartFromAlert(storeProductId);
                    }), null, null, null);
                }
                else
                {
					CallPaymentStartFromAlert(storeProductId);
				}
            }
            else
            {
                Toolbox.NetworkManager.NetworkUI.OpenCloseOnlyErrorPopUp(code);
            }
        }, true, false, true));
        this.selectedStoreProductId = storeProductId;
    }

    /// <summary>
    /// Refuses to run while a purchase is in progress. It drops every event subscriber, so
    /// listeners must subscribe after calling it. It then resets all tables and begins the
    /// item-list, store-initialize and product-list chain.
    /// </summary>
    public void initialize()
    {
        if (this.inProcessingPurchaseTransaction)
        {
            return;
        }

        ProductListSucceeded = null;
        ProductListFailed = null;
        FinishFailureEvent = null;
        purchaseFinishSuccessEvent = null;
        purchaseFinishHttpErrorEvent = null;
        purchaseFinishResultCodeErrorEvent = null;
        purchaseRetryResultEvent = null;
        ConsumePurchaseSucceeded = null;

        ProductIdList = new List<string>();
        IdList = new List<string>();
        ProductNameList = new Dictionary<string, string>();
        ProductPriceList = new Dictionary<string, string>();
        FormatProductPriceList = new Dictionary<string, string>();
        ProductTextList = new Dictionary<string, string>();
        ProductPurchaseLimitList = new Dictionary<string, string>();
        ProductPurchaseNumberList = new Dictionary<string, string>();
        ProductCsvIdList = new Dictionary<string, string>();
        ProductImageNameList = new Dictionary<string, string>();
        ProductIsSpecialShop = new Dictionary<string, bool>();
        ProductCurrentPurchaseCount = new Dictionary<string, int>();
        ProductPurchaseLimitCount = new Dictionary<string, int>();
        lastSucceededPurchases = new List<PaymentPurchase>();
        ProductEndTime = new Dictionary<string, string>();
        PaymentItemListTask task = new PaymentItemListTask();
        base.StartCoroutine(Toolbox.NetworkManager.Connect(task, delegate
        {
            Payment.initialize(GetInstance(), string.Empty);
        }, OnItemListFailure, OnItemListResultCodeError, true, false, true));
    }

    /// <summary>
    /// Unlike `initialize`, this resets unconditionally: it releases both guards, zeroes the resume
    /// count, drops the subscribers and shuts down the store wrapper.
    /// </summary>
    public void finalize()
    {
        this.inProcessingPurchaseTransaction = false;
        this.inProcessingResumePurchaseTransaction = false;
        resumePurchaseTransactionCount = 0;

        ProductListSucceeded = null;
        ProductListFailed = null;
        FinishFailureEvent = null;
        purchaseFinishSuccessEvent = null;
        purchaseFinishHttpErrorEvent = null;
        purchaseFinishResultCodeErrorEvent = null;
        purchaseRetryResultEvent = null;
        ConsumePurchaseSucceeded = null;
        Payment.finalize();
    }

    /// <summary>
    /// Does not reset `timer`, so time left over from an earlier count is kept until
    /// `StopTimeCount` zeroes it.
    /// </summary>
    public void StartTimeCount(bool forProductListInit = false)
    {
        this.isCountTime = true;
        this.isCountTimeForProductListInit = forProductListInit;
    }

    public void StopTimeCount()
    {
        this.isCountTime = false;
        this.timer = 0f;
    }

    /// <summary>
    /// Fires after 30 seconds of accumulated frame time, then restarts from zero, so it repeats
    /// every 30 seconds until stopped. A product-list timeout shows a dialog only from `SHOP_PLUS`;
    /// elsewhere it just stops loading.
    /// </summary>
    private void checkTimeOut()
    {
        timer += Time.deltaTime;
        if (timer >= 30f)
        {
            this.timer = 0f;

            paymentUI.StopLoading();

            if (this.isCountTimeForProductListInit)
            {
				if (this.PaymentFromScreen == PaymentOriginalScreen.SHOP_PLUS)
				{
					paymentUI.ProductListInitTimeOut();
				}
            }
            else
            {
                paymentUI.PurchaseTimeOut(string.Empty, string.Empty, DialogBase.Size.M);
            }
        }

    }

    /// <summary>
    /// `List.Find` returns null when no entry has a matching product id.
    /// </summary>
    public PaymentSkuInfo getSkuInfo(PaymentPurchase purchase)
    {
        return skuInfos.Find(x => x.productId == purchase.getProductId());
    }

    public PaymentSkuInfo getSkuInfo(string productId)
    {
        return skuInfos.Find(x => x.productId == productId);
    }

    /// <summary>
    /// A plain suffix test: "coin.rew" gives true and "coin" gives false.
    /// </summary>
    public bool isGoogleReward(string productId)
    {
        return productId.EndsWith(".rew");
    }
}
