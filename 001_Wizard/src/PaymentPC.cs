/*
 * Runs the PC store purchase flow for a singleton component against the game server and Steamworks
 * microtransactions. initialize resets every event and product table and requests the item list.
 * purchaceStart asks the server to begin a purchase, and on success PurchasePC starts the
 * server-side Steam transaction setup. Steam reports the user's authorization through the
 * MicroTxnAuthorizationResponse_t callback, which Update pumps each frame with RunCallbacks. An
 * authorized result sends a finish task carrying the app and order ids and plays the finish UI.
 * selectedStoreProductId links the two halves, because the Steam callback carries no product id.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using Cute;
using Wizard;

public class PaymentPC : PaymentBase
{
	#region プロパティ

	public List<string> ProductIdList;
	public List<string> IdList;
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
	/// Set by purchaceStart and read by the authorization callback; a second purchaceStart before
	/// authorization arrives replaces it.
	/// </summary>
	public string selectedStoreProductId;

	private static PaymentPC instance;
	private bool isCountTime;
	private float timer;
	/// <summary>
	/// Kept in a field so the callback registration stays referenced for the component's lifetime.
	/// </summary>
	protected Steamworks.Callback<Steamworks.MicroTxnAuthorizationResponse_t> m_MicroTxnAuthorizationResponse;

	/// <summary>
	/// リスト取得成功EventHandler
	/// </summary>
	public event Action ProductListSucceeded;

	/// <summary>
	/// リスト取得失敗EventHandler
	/// </summary>
	public event Action ProductListFailed;

	/// <summary>
	/// 購入失敗キャンセル処理EventHandler
	/// </summary>
	public event Action<string> FinishFailureEvent;

	/// <summary>
	/// 購入完了EventHandler
	/// </summary>
	public event Action<NetworkTask.ResultCode> purchaseFinishSuccessEvent;

	/// <summary>
	/// 購入完了HTTPエラーEventHandler
	/// </summary>
	public event Action<NetworkTask.ResultCode> purchaseFinishHttpErrorEvent;

	/// <summary>
	/// 購入完了Wizardエラー
	/// </summary>
	public event Action<int> purchaseFinishResultCodeErrorEvent;

	/// <summary>
	/// 再購入リトライEventHandler
	/// </summary>
	/// <value>The purchase retry result event.</value>
	public event Action purchaseRetryResultEvent;

	/// <summary>
	/// 	購入後にトランザクションの消化を実行した際に呼び出されるEventHandler
	/// </summary>
	public event Action ConsumePurchaseSucceeded;

	public PaymentUI paymentUI { get; private set; }

	#endregion

	#region メソッド

	/// <summary>
	/// paymentUI is created once per component, and the authorization handler is registered here
	/// before any purchase can start.
	/// </summary>
	void Awake() {
		if (paymentUI == null) {
			paymentUI = new PaymentUI();
		}
		m_MicroTxnAuthorizationResponse = Steamworks.Callback<Steamworks.MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationResponse);
	}

	void OnMicroTxnAuthorizationResponse(Steamworks.MicroTxnAuthorizationResponse_t pCallback) {
		// m_bAuthorized arrives as an integer flag, and any non-zero value counts as approval. A
		// refusal sends nothing to the server.
		if (Convert.ToBoolean(pCallback.m_bAuthorized)) {
			PaymentPCFinishTask task = new PaymentPCFinishTask();
			task.SetParameter(selectedStoreProductId, pCallback.m_unAppID.ToString(), pCallback.m_ulOrderID.ToString());
			StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) => {
				string productName = string.Empty;
				ProductNameList.TryGetValue(selectedStoreProductId, out productName);
				// The product id must be a key of ProductIsSpecialShop, or the indexer throws
				// KeyNotFoundException. Special-shop products skip the PurchaseFinished dialog.
				if(!ProductIsSpecialShop[selectedStoreProductId]) {
					paymentUI.PurchaseFinished(productName, 0, 0);
				}
				if(ConsumePurchaseSucceeded != null) {
					ConsumePurchaseSucceeded();
				}
			}, paymentUI.PurchaseFailedPC, null, true, false, true));
		}
	}

	void Update()
	{
		if(isCountTime) {
			checkTimeOut ();
		}
		// Steamworks delivers queued callbacks, including the authorization response, from this
		// per-frame RunCallbacks pump.
		Steamworks.SteamAPI.RunCallbacks();
	}

	public static PaymentPC GetInstance()
	{
		if ( instance == null ) {
			GameObject go = new GameObject( typeof( PaymentPC ).Name );
			DontDestroyOnLoad( go );
			instance = go.AddComponent<PaymentPC>();
		}
		return instance;
	}

	private void OnItemListFailure( NetworkTask.ResultCode code )
	{
		Debug.LogError( "OnItemListFailure" + code );
		Debug.LogError("プロダクトIDリストリクエストが失敗しました。やり直してください。");
	}

	private void OnItemListResultCodeError( int code )
	{
		Debug.LogError( "OnItemListResultCodeError" + code );

		if ( ProductListFailed != null ) {
			ProductListFailed();
		}
	}

	private void OnFinishResultCodeError( int resultCode )
	{
		Debug.LogError( "OnFinishResultCodeError" + resultCode );
		Debug.LogError("チェック不正です。");

		if ( purchaseFinishResultCodeErrorEvent != null ) {
			purchaseFinishResultCodeErrorEvent( resultCode );
		}
	}

	/// <summary>
	/// 購入開始処理
	/// </summary>
	/// <param name="ProductId">Product identifier.</param>
	/// <param name="isFromAlert">If set to <c>true</c> is from alert.</param>
	public override void purchaceStart(string ProductId, bool isFromAlert = false)
	{
		// A new purchase clears any earlier alert agreement; a call with isFromAlert true keeps
		// the current value.
		if (!isFromAlert) {
			IsAlertAgree = false;
		}
		bool isAlertOn = Wizard.PlayerPrefsWrapper.GetBool (Wizard.PlayerPrefsWrapper.PURCHASE_ALERT);
		var task = new PaymentPCStartTask();
		task.SetParameter( ProductId, IsAlertAgree, isAlertOn);
		task.SkipAllCuteResultCodeCheckErrorPopup();

		StartCoroutine(Toolbox.NetworkManager.Connect(task, (NetworkTask.ResultCode code) =>
			{
				PurchasePC(ProductId, task);
			},
			(code) => {
				
			},
			(code) => {
				// Code 329 opens a confirmation dialog when the purchase alert setting is on, and
				// its first button restarts the purchase through CallPaymentStartFromAlert. With
				// the setting off, the purchase restarts straight away. Any other code gets a
				// close-only error popup.
				if(code == 329) {
					if (isAlertOn) {
						SystemText strings = Data.SystemText;
						DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
						dialog.SetSize(DialogBase.Size.S);
						dialog.SetTitleLabel(strings.Get("ErrorHeader_0329"));
						dialog.SetText(strings.Get("Error_0329"), false);
						dialog.SetButtonText(strings.Get("Shop_0082"), null, null);
						dialog.SetFadeButtonEnabled(false);
						dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
						dialog.SetPanelDepth(6000);
						dialog.SetPanelSortingOrder(2);
						dialog.SetButtonDelegate(new EventDelegate(() => {
							CallPaymentStartFromAlert(ProductId);
						}), null, null, null);

					} else {
						//課金アラートを見ない設定だった場合、すぐに再課金(購入)処理
						CallPaymentStartFromAlert(ProductId);
					}
				} else {
					Toolbox.NetworkManager.NetworkUI.OpenCloseOnlyErrorPopUp(code);
				}

			},
			true,false,true ));
		// Stored after the start request is launched, so the authorization callback can look up
		// the product.
		selectedStoreProductId = ProductId;
	}

	/// <summary>
	/// Only asks the server to set up the Steam transaction, with no result handlers; the outcome
	/// returns through OnMicroTxnAuthorizationResponse.
	/// </summary>
	private void PurchasePC(string ProductId, PaymentPCStartTask task) {
		var skuSetUpTask = new SteamMicroTxnInitTask();
		skuSetUpTask.SetParameter(ProductId);
		StartCoroutine( Toolbox.NetworkManager.Connect( skuSetUpTask, null, null, null, true, false, true ) );

	}

	/// <summary>
	/// Sends the finish task with empty app and order ids, unlike the authorization path, and
	/// suppresses the timeout popup for it.
	/// </summary>
	public void purchaceFinish( string ProductId ) {
		PaymentPCFinishTask task = new PaymentPCFinishTask();
		task.SetParameter( ProductId, string.Empty, string.Empty );
		task.SkipCuteTimeOutPopup();

		StartCoroutine( Toolbox.NetworkManager.Connect( task, (code) => {
			string productName = string.Empty;
			ProductNameList.TryGetValue(ProductId, out productName);
			//通常アイテム、コインは演出は行わない。それ以外は演出を行う
			if(!ProductIsSpecialShop[ProductId]) {
				paymentUI.PurchaseFinished(productName, 0, 0);
			}
			if(ConsumePurchaseSucceeded != null) {
				ConsumePurchaseSucceeded();
			}

		}, paymentUI.PurchaseFailedPC, null, true, false, true ));
	}

	/// <summary>
	/// 課金ItemListマネージャーの初期化をします.
	/// </summary>
	public void initialize()
	{
		// Every subscriber is dropped here, so handlers must be attached after initialize. The
		// item list request starts afterwards, so handlers added before its response arrives still
		// receive ProductListSucceeded.
		ProductListSucceeded = null;
		ProductListFailed = null;
		FinishFailureEvent = null;
		purchaseFinishSuccessEvent = null;
		purchaseFinishHttpErrorEvent = null;
		purchaseFinishResultCodeErrorEvent = null;
		purchaseRetryResultEvent = null;
		ConsumePurchaseSucceeded = null;

		// New empty tables replace the old ones, so entries from an earlier initialize do not
		// carry over.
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
		ProductCurrentPurchaseCount =  new Dictionary<string, int>();
		ProductPurchaseLimitCount = new Dictionary<string, int>();
		ProductEndTime = new Dictionary<string, string>();
		var task = new PaymentPCItemListTask();
		StartCoroutine(Toolbox.NetworkManager.Connect(task, resultCode =>
			{
				if ( ProductListSucceeded != null ) {
					ProductListSucceeded();
				}
			}, OnItemListFailure, OnItemListResultCodeError, true, false, true));
	}

	/// <summary>
	/// Detaches every subscriber but keeps the product tables, then calls the static
	/// Payment.finalize.
	/// </summary>
	public void finalize()
	{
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
	/// タイム程度開始
	/// </summary>
	public void StartTimeCount()
	{
		isCountTime = true;
	}

	/// <summary>
	/// タイム測定停止
	/// </summary>
	public void StopTimeCount()
	{
		isCountTime = false;
	}

	/// <summary>
	/// StopTimeCount does not reset timer, so a later StartTimeCount continues from the accumulated
	/// seconds. At 30 seconds the timer resets to zero and shows the timeout dialog. Counting stays
	/// on, so the dialog comes back every 30 seconds until StopTimeCount.
	/// </summary>
	private void checkTimeOut()
	{
		timer += UnityEngine.Time.deltaTime;

		if (timer >= 30) {
			timer = 0;

			paymentUI.StopLoading ();
			paymentUI.PurchaseTimeOut (string.Empty, string.Empty, DialogBase.Size.M);
		}
	}

	#endregion
}
