/*
 * Runs a paged purchase dialog for special crystal offers. Create instantiates the content prefab
 * inside a hidden two-button DialogBase. Initialize loads each offer's background, waits for the
 * PaymentPC product list and keeps offers that have a price and time left. It then shows the
 * dialog or falls back to the regular crystal dialog. Arrows, drags and the wheel cycle through
 * the kept offers and wrap at both ends. Buying passes the loot-box and birthday checks before the
 * purchase starts, and a consumed purchase sends a server task and opens
 * SpecialCrystalBuyFinishDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

public class SpecialCrystalDialog : MonoBehaviour
{
	/// <summary>
	/// Passed to the error dialog when the requested default page matches none of the kept offers.
	/// </summary>
	private const int TIME_LIMIT_ERROR_CODE = 4305;

	//フリック感知に必要なピクセルの距離
	private const float FLICK_MARGIN = 70;//この数値分指が動いたらフリック

	[SerializeField]
	private UITexture				_tipsTexture;

	[SerializeField]
	private UnityEngine.GameObject	_jpnOnlyRoot;

	[SerializeField]
	private UIDragScrollView		_dragScrollView;

	[SerializeField]
	private UIButton				_fundSettlementButton;

	[SerializeField]
	private UIButton				_legalButton;

	// 金額表示
	[SerializeField]
	private UILabel					_priceLabel;

	/// <summary>
	/// 残り時間を表示するためのラベル
	/// </summary>
	[SerializeField]
	private UILabel					_timeLimitLabel;

	/// <summary>
	/// 購入可能回数を表示するためのラベル
	/// </summary>
	[SerializeField]
	private UILabel                 _purchaseCountLabel;

	[SerializeField]
	private GameObject				_buyFinishDialogPrefab;

	[SerializeField]
	private GameObject              _rootObject;

	[SerializeField]
	private UIButton                _arrowLeftButton;

	[SerializeField]
	private UIButton                _arrowRightButton;

	[SerializeField]
	private GameObject              _dragObject;

	/// <summary>
	/// ドラッグ操作をして、切り替えてよいかどうかを判別するためのフラグ
	/// </summary>
	private bool _isDragging=false;

	/// <summary>
	/// 現在表示している商品が何個目かを表す
	/// </summary>
	private int _selectIndex=0;

	/// <summary>
	/// The dialog shell around this content; Create sets it and Initialize reveals it.
	/// </summary>
	private DialogBase	_dialog;

	/// <summary>
	/// Static copies of Create's arguments, kept so OnCancelBirthdayDialog can rebuild the dialog
	/// from a static context.
	/// </summary>
	static private GameObject	_originalPrefab;

	/// <summary>
	/// Store name of the last shown offer that had a price; ShowBuyFinishDialog passes it on to the
	/// finish dialog.
	/// </summary>
	static private string		_productName;
	static private Action		_saveOnCancel;
	static private Action		_saveOnFinish;
			
	static private string		saveScrollToProductId;
			
	/// <summary>
	/// Copied from the instance field in Initialize so the static completion chain can reach the
	/// prefab.
	/// </summary>
	static private GameObject	_finishDialogPrefab;
	/// <summary>
	/// Set by either product-list callback; Initialize polls it every frame before it filters the
	/// offers.
	/// </summary>
	private bool _finishGetProduct;

	/// <summary>
	/// Builds the content and its dialog shell hidden; Initialize, started from Start, shows them
	/// once the data is ready. Button 1 buys the selected offer, button 2 opens the regular crystal
	/// dialog with the same arguments, and closing without a choice finalizes PaymentPC.
	/// </summary>
	public static void Create( GameObject prefab, string scrollToProductId, Action onCancel, Action onFinish)
	{
		_originalPrefab = prefab;
		_saveOnCancel = onCancel;
		_saveOnFinish = onFinish;
		saveScrollToProductId = scrollToProductId;

		SystemText text = Data.SystemText;

		GameObject prefabInstance = GameObject.Instantiate( prefab );
		SpecialCrystalDialog specialDialog = prefabInstance.GetComponent<SpecialCrystalDialog>();

		// Hands the pending page status to this instance and clears the static, so a later Create
		// opens at the first offer unless SetDefaultOpenPage is called again.
		specialDialog._defaultOpen = _defaultOpenPageStatus; 
		_defaultOpenPageStatus = string.Empty;

		DialogBase dialog = UIManager.GetInstance().CreateDialogClose (false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetButtonText(text.Get("Dia_BuyCrystal_004_Button") , text.Get("MyPage_0054"));
			dialog.onPushButton1 = delegate{
				specialDialog.OnClickBuyButton();
			};
			dialog.onPushButton2 = delegate {
				UIManager.GetInstance().
				InstantiateCrystalDialog( scrollToProductId, false, onCancel, onFinish, false );
			};

			dialog.onCloseWithoutSelect = delegate
			{ 
				PaymentPC.GetInstance().finalize();
			};
			dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;


		dialog.SetDisp( false );
		dialog.gameObject.SetActive( false );

		specialDialog._dialog = dialog;
		// The content stays hidden until Initialize has the product list.
		specialDialog._rootObject.SetActive(false);
	}


	/// <summary>
	/// Takes effect only if called before Create, because Create reads the value and then clears
	/// it.
	/// </summary>
	public static void SetDefaultOpenPage( string openPageStatus ){
		_defaultOpenPageStatus = openPageStatus;
	}

	/// <summary>
	/// 表示用の金額を修正する
	/// </summary>
	/// <returns>修正後テキスト</returns>
	/// <param name="price">価格(￥9,999)</param>
	private string CorrectPriceText( string price ){

		SystemText text = Data.SystemText;

		string str = price;
		// Puts the text for key Shop_0083 and a yen sign in front of the price, so "1,000" becomes
		// that text followed by "￥1,000".
		str = text.Get("Shop_0083") + "￥" + price;

		return str;
	}

	//
	// Use this for initialization
	//
	void Start()
	{
		// The coroutine runs on UIManager, so it keeps running when this object is deactivated.
		UIManager.GetInstance().StartCoroutine( Initialize() );
	}

	/// <summary>
	/// 値の初期化
	/// </summary>
	/// <returns>The initialize.</returns>
	//
	private IEnumerator Initialize()
	{
		_finishDialogPrefab = _buyFinishDialogPrefab;
		UIManager.GetInstance().createInSceneCenterLoading(false, false, true);

		// The back key is off while loading and goes back to its earlier value right after the
		// dialog is shown.
		var oldBackKeyEnable = GameMgr.GetIns().GetInputMgr().isBackKeyEnable;
		GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;

		foreach ( var specialCrystalInfo in Data.Load.data.user_crystal_count.SpecialCrystalInfo )
		{
			// Every offer's background path goes into one group, which is loaded here and removed
			// in OnDestroy.
			string bgPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath( specialCrystalInfo.DialogBGImageFileName, Cute.ResourcesManager.AssetLoadPathType.SpecialCrystal, false );
			_assetList.Add( bgPath );
		}

		yield return StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetGroup( _assetList, null, true ) );

		SystemText text = Data.SystemText;
		PaymentPC paymentImpl = PaymentPC.GetInstance(); 
		// Whichever product-list event fires sets _finishGetProduct and detaches both handlers.
		paymentImpl.initialize();
		paymentImpl.ProductListSucceeded += OnSuccessGetProductList;
		paymentImpl.ProductListFailed += OnFailedGetProductList;

		// Waits one frame at a time until a product-list callback arrives.
		while(!_finishGetProduct)
		{
			yield return null;
		}
		
	
		_specialCrystalInfo = new List<SpecialCrystalInfo>();
		foreach ( var specialCrystalInfo in Data.Load.data.user_crystal_count.SpecialCrystalInfo )
		{
			// Keeps an offer only if the store list has a price for its ProductId and
			// RemainTime.Second is above 0. For example, of three offers where one has no price,
			// two remain, in their original order.
			if( paymentImpl.FormatProductPriceList.ContainsKey( specialCrystalInfo.ProductId ) && specialCrystalInfo.RemainTime.Second > 0 )
			{
				_specialCrystalInfo.Add( specialCrystalInfo );
			}
		}

		UIManager.GetInstance().closeInSceneCenterLoading( true );

		_dialog.gameObject.SetActive( true );
		_dialog.SetDisp( true ); 
		_dialog.SetObj( gameObject );
		_rootObject.SetActive( true );

		GameMgr.GetIns().GetInputMgr().isBackKeyEnable = oldBackKeyEnable;

		// A requested status that matches no kept offer closes everything and shows the error
		// dialog instead of opening at another page.
		if( !string.IsNullOrEmpty ( _defaultOpen ) && !_specialCrystalInfo.Exists( info => info.Status == _defaultOpen))
		{
			CloseDialogOnErrorFinish();
			Wizard.ErrorDialog.Dialog.Create( TIME_LIMIT_ERROR_CODE );
			yield break;
		}

		// With no kept offers, the regular crystal dialog opens in its place, using the saved
		// callbacks and no scroll target.
		if(_specialCrystalInfo.Count == 0)
		{
			CloseDialogOnErrorFinish();
			UIManager.GetInstance().InstantiateCrystalDialog( null, false, _saveOnCancel, _saveOnFinish, false );
			yield break;
		}

		// Fills the countdown label now; Update refreshes it every frame after this.
		UpdateRemainTimeLabel();
		UIEventListener.Get(_arrowLeftButton.gameObject).onClick = delegate(GameObject g){ OnClickButtonLeft();};
		UIEventListener.Get(_arrowRightButton.gameObject).onClick = delegate(GameObject g){ OnClickButtonRight(); };

		//商品が一つしかなかった場合は表示しない
		if(_specialCrystalInfo.Count <= 1)
		{
			// With a single offer the arrows are hidden, and InitializeDragEvent registers no drag
			// handlers either.
			_arrowLeftButton.gameObject.SetActive( false );
			_arrowRightButton.gameObject.SetActive( false );
		}

		_jpnOnlyRoot.gameObject.SetActive( true );
		UIEventListener.Get(_fundSettlementButton.gameObject).onClick = delegate(GameObject g){ OnClickFundSettingButton();};
		UIEventListener.Get(_legalButton.gameObject).onClick = delegate(GameObject g){ OnClickLegalButton(); };

		InitializeDragEvent();

		//表示するページの選定
		int defaultOpenPage = 0;
		// Opens at the first offer whose Status equals _defaultOpen, or at page 0 if none does. An
		// empty _defaultOpen matches only an offer whose Status is also empty.
		for( int i = 0; i < _specialCrystalInfo.Count; i++)
		{
			SpecialCrystalInfo info = _specialCrystalInfo[ i ];
			if( info.Status == _defaultOpen )
			{
				defaultOpenPage = i;
				break;
			}
		}
		ChangeSelectSpecialCrystal( defaultOpenPage );
	}
	/// <summary>
	/// Hides the content, closes the shell and nulls the shared offer list, so
	/// UpdateRemainTimeLabel returns early from then on.
	/// </summary>
	private void CloseDialogOnErrorFinish()
	{
		gameObject.SetActive( false );
		_dialog.SetDisp( false );
		_dialog.Close();
		_specialCrystalInfo = null;
	}

	/// <summary>
	/// ドラッグ操作で進む戻るを操作する(タブレットだと不向きかもしれない)
	/// </summary>
	private void InitializeDragEvent()
	{
		//商品が一つしかなかったらドラッグ操作をできないようにする
		if(_specialCrystalInfo.Count <= 1)
		{
			return;
		}

		//ドラッグ操作開始
		UIEventListener.Get( _dragObject ).onDragStart = delegate(GameObject obj)
		{
			// A drag start arms one page turn, and the first move past FLICK_MARGIN in either
			// direction turns a page and disarms it until the next drag start.
			_isDragging = true;
		};

		//ドラッグ操作
		UIEventListener.Get( _dragObject ).onDrag = delegate(GameObject obj, Vector2 delta)
		{
			// The x delta of this drag event is compared with 70: +80 goes to the previous offer,
			// -80 to the next, and +30 does nothing.
			if(delta.x >= FLICK_MARGIN)
			{
				if(_isDragging == true)
				{
					OnClickButtonLeft();
					_isDragging = false;
				}
			}
			else if(delta.x <= -FLICK_MARGIN)
			{
				if(_isDragging == true)
				{
					OnClickButtonRight();
					_isDragging = false;
				}
			}
		};

		//マウスホイールでの操作(Unity上で操作した場合に対応)
		UIEventListener.Get( _dragObject ).onScroll = delegate(GameObject obj, float delta)
		{
			// A positive wheel delta goes back and any other value, zero included, goes forward,
			// in each case only while a drag start has armed the flag.
			if(delta > 0)
			{
				if(_isDragging == true)
				{
					OnClickButtonLeft();
					_isDragging = false;
				}
			}
			else
			{
				if(_isDragging == true)
				{
					OnClickButtonRight();
					_isDragging = false;
				}
			}
		};
	}
	/// <summary>
	/// 残り時間のラベルの更新
	/// </summary>
	private void UpdateRemainTimeLabel()
	{
		// The list is null after an error close, so the per-frame calls do nothing.
		if ( _specialCrystalInfo == null )
		{
			return;
		}

		if ( _selectIndex > _specialCrystalInfo.Count )
		{
			return;
		}

		// The arrow handlers wrap _selectIndex, which keeps it within the list.
		SpecialCrystalInfo info = _specialCrystalInfo[ _selectIndex ];


		//残り時間を更新する
		_timeLimitLabel.text = info.RemainTime.GetShowText();
	}

	//1フレームに1回呼び出される
	private void Update()
	{
		UpdateRemainTimeLabel();
	}
	/// <summary>
	/// プロダクトリストの取得が成功した時
	/// </summary>
	private void OnSuccessGetProductList()
	{
		// Unblocks the wait loop in Initialize.
		_finishGetProduct = true;

		ClearPaymentHandler();
	}
	/// <summary>
	/// プロダクトリストの取得を失敗したとき
	/// </summary>
	private void OnFailedGetProductList()
	{
		// Also unblocks Initialize; it shows the payment list error and closes the shell.
		_finishGetProduct = true;

		ClearPaymentHandler();
		UIManager.GetInstance().PaymentListErrorDialog ();

		_dialog.Close();
	}

	/// <summary>
	/// プロダクトリストコールバック解除
	/// </summary>
	private void ClearPaymentHandler()
	{
		// Detaches both handlers so a later product-list result does not reach this instance.
		PaymentPC paymentImpl = PaymentPC.GetInstance(); 

		paymentImpl.ProductListSucceeded -= OnSuccessGetProductList;
		paymentImpl.ProductListFailed -= OnFailedGetProductList;
	}

	private void OnClickFundSettingButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		UIManager.GetInstance().OpenWebView(UIManager.WebViewType.FUND_SETTLEMENT);
	}

	private void OnClickLegalButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		UIManager.GetInstance().OpenWebView(UIManager.WebViewType.LEGALTEXT);
	}

	void OnDestroy()
	{
		// Releases the background group that Initialize loaded.
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup( _assetList );
		_assetList.Clear();
	}

	/// <summary>
	/// 購入(支払い画面)へ移動
	/// </summary>
	private void OnClickBuyButton()
	{
		// Loot-box regulation is checked first; when it applies, only the regulation dialog is
		// shown.
		if( PlayerStaticData.IsLootBoxRegulation( PlayerStaticData.LootBoxType.SPECIAL_CRYSTAL ) )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			UIManager.GetInstance().CreateLootBoxRegulationDialog( PlayerStaticData.LootBoxType.SPECIAL_CRYSTAL );
			return;
		}

		// Without a birthday on record, the birthday dialog comes first, and its decide callback
		// starts payment for the offer selected at that moment.
		if(CreateItemList.IsBirthdayNotInput())
		{

			ShowBirthdayInputDialog();
		}
		else
		{
			ShowPayment( _selectIndex );
		}
	}



	/// <summary>
	/// 誕生日入力ダイアログを表示
	/// </summary>
	private void ShowBirthdayInputDialog(){

		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

		Action attrSinceTimeLimit2 = delegate(){
			OnDecideBirthday( _selectIndex );
		};

		UIManager.GetInstance()
		.createBuyCrystal( false, null, true, OnCancelBirthdayDialog, attrSinceTimeLimit2, true );
	}

	//誕生日入力をキャンセルした時、ダイアログを開き直す
	private static void OnCancelBirthdayDialog(){
		// Rebuilds the dialog from the saved static arguments. The first Create already cleared
		// the pending page, so the new dialog opens at the first offer unless SetDefaultOpenPage
		// was called in between.
		SpecialCrystalDialog.Create( _originalPrefab, saveScrollToProductId, _saveOnCancel, _saveOnFinish );
	}

	//誕生日を決定した時
	private static void OnDecideBirthday( int index ){
		ShowPayment( index );
	}

	/// <summary>
	/// 支払い操作のダイアログを表示する
	/// </summary>
	private static void ShowPayment( int index ){
		// Reads the shared static offer list, so it works from the static birthday callback.
		SpecialCrystalInfo info = _specialCrystalInfo[ index ];

		Action	addTarget = delegate() {
			OnCunsumePurchageSuccess( info );
		};

		// Starts the store purchase and subscribes a closure that passes this offer on when the
		// consume succeeds.
		PaymentPC.GetInstance().purchaceStart( info.ProductId, false );
		PaymentPC.GetInstance().ConsumePurchaseSucceeded += addTarget;
	}

	private static void OnCunsumePurchageSuccess(SpecialCrystalInfo info){
		OnFinishPayment( info );
	}

	//購入完了
	private static void OnPurchageFinishSuccess(SpecialCrystalInfo info){
		OnFinishPayment( info );
	}


	private static void OnFinishPayment(SpecialCrystalInfo info){
		UIManager.GetInstance().StartCoroutine ( OnFinishPaymentCoroutine( info ) );
	}
	/// <summary>
	/// Blocks touches while the SpecialCrystalTaskInfo request runs, then restores touch and shows
	/// the finish dialog.
	/// </summary>
	private static IEnumerator OnFinishPaymentCoroutine(SpecialCrystalInfo info){
		UIManager.GetInstance ().OpenNotTouch ();

		SpecialCrystalTaskInfo task = new SpecialCrystalTaskInfo ();
		bool taskSuccess = false;

		// The callback sets the flag whatever the result code is, so the finish dialog opens once
		// any result arrives.
		UIManager.GetInstance().StartCoroutine (Cute.Toolbox.NetworkManager.Connect( task, (resultCode) => {
			taskSuccess = true;
		}, null, null, true));
		while(!taskSuccess){
			yield return null;
		}

		UIManager.GetInstance ().offNotTouch ();

		ShowBuyFinishDialog ( info );
	}



	//支払い完了ダイアログを表示
	private static void ShowBuyFinishDialog(SpecialCrystalInfo info){
		Action	addTarget = delegate() {
			OnPurchageFinishSuccess( info );
		};
		PaymentImpl.GetInstance().ConsumePurchaseSucceeded -= addTarget;

		// Uses statics filled earlier: the finish prefab from Initialize and the product name from
		// ChangeSelectSpecialCrystal.
		SpecialCrystalBuyFinishDialog.Create( _finishDialogPrefab ,info, _productName );
	}




	// LeftButton
	private void OnClickButtonLeft()
	{
		//スライド音
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SLIDE_BTN );

		// Wraps from the first offer to the last, so with 3 offers index 0 becomes 2.
		_selectIndex--;
		if( _selectIndex < 0 )
		{
			_selectIndex = _specialCrystalInfo.Count - 1;
		}
		ChangeSelectSpecialCrystal( _selectIndex );
	}

	// RightButton
	private void OnClickButtonRight()
	{
		//スライド音
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SLIDE_BTN );

		// Wraps past the end back to the first offer, so with 3 offers index 2 becomes 0.
		_selectIndex++;
		if( _selectIndex >= _specialCrystalInfo.Count )
		{
			_selectIndex = 0;
		}
		ChangeSelectSpecialCrystal( _selectIndex );
	}

	/// <summary>
	/// Updates the title, price, purchase count and background for the given index, which must be
	/// within the kept list.
	/// </summary>
	private void ChangeSelectSpecialCrystal( int page ){
		_selectIndex = page;

		// 金額表示変更
		PaymentPC paymentImpl = PaymentPC.GetInstance();

		SpecialCrystalInfo info = _specialCrystalInfo[_selectIndex];

		Dictionary<string, string> dic = paymentImpl.FormatProductPriceList;

		_dialog.SetTitleLabel( info.DialogTitle );

		if( dic != null )
		{
			bool exist = false;

			// Finds the price by ProductId; with no match the price label is cleared and
			// _productName keeps its earlier value.
			foreach(KeyValuePair<string, string> pair in dic)
			{
				if( pair.Key == info.ProductId )
				{
					_priceLabel.text = CorrectPriceText( pair.Value );
					exist = true;
					break;
				}
			}

			if(!exist)
			{
				_priceLabel.text = string.Empty;
			}
			else
			{
				// ProductNameList is indexed directly, so it must hold every ProductId that has a
				// price.
				_productName = paymentImpl.ProductNameList[ info.ProductId ];
			}

			// The purchase count is filled in only when the price list exists.
			_purchaseCountLabel.text = Wizard.Data.SystemText.Get ("MyPage_0060",new string[] { info.AvailablePurchaseCount.ToString()});
		}

		// Reads the offer's background through the true-flag path; the as cast gives null if the
		// loaded object is not a Texture.
		_tipsTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject( Cute.Toolbox.ResourcesManager.GetAssetTypePath( info.DialogBGImageFileName, Cute.ResourcesManager.AssetLoadPathType.SpecialCrystal, true ), true ) as Texture;
	}

	/// <summary>
	/// Paths loaded in Initialize and removed in OnDestroy.
	/// </summary>
	private List<string>	_assetList = new List<string>();
	/// <summary>
	/// This instance's copy of the requested page status, compared with each offer's Status.
	/// </summary>
	private string			_defaultOpen = string.Empty;

	private static string 	_defaultOpenPageStatus = string.Empty;

	/// <summary>
	/// Shared by every instance and by the static payment chain. CloseDialogOnErrorFinish nulls it
	/// and each Initialize rebuilds it.
	/// </summary>
	private static List<SpecialCrystalInfo>	_specialCrystalInfo = null;

}

//＜概要＞
//クリスタル購入が終わり、支払い完了ダイアログを表示       
public class SpecialCrystalBuyFinishDialog : MonoBehaviour
{
	[SerializeField]
	private UILabel			_label;

	[SerializeField]
	private UITexture		_tipsTexture;

	[SerializeField]
	private GameObject		_begginerRoot;

	[SerializeField]
	private UIButton		_goToShopButton;

	[SerializeField]
	private UIButton		_goToShopButton2;

	[SerializeField]
	private UILabel			_nextSceneLabel;
 
	private SpecialCrystalInfo		_specialCrystalInfo;
	private DialogBase			_dialog;

	private List<string>	_assetList = new List<string>();

	private string			_productName;

	/// <summary>
	/// The extra result is used only when it is enabled and ExtraResultPurchaseCount equals
	/// AvailablePurchaseCount, so 2 and 2 use it but 2 and 3 do not.
	/// </summary>
	static private bool NeedExtraResultDialog( SpecialCrystalInfo info ){
		if( !info.EnableExtraResult ){ return false; }

		return info.ExtraResultPurchaseCount == info.AvailablePurchaseCount;
	}

	/// <summary>
	/// Builds the completion dialog: an M-size dialog holding the prefab content when the extra
	/// result applies, otherwise an S-size text dialog naming the product. Both the button and
	/// closing without a choice reload MyPage.
	/// </summary>
	public static void Create( 
		GameObject prefab, 
		SpecialCrystalInfo info, 
		string productName
	){
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose (false);

		SystemText text = Data.SystemText;
		dialog.SetTitleLabel( text.Get("MyPage_0051") );

		if( NeedExtraResultDialog( info ) ){
			GameObject prefabInstance = GameObject.Instantiate( prefab );
			SpecialCrystalBuyFinishDialog buyDialogRoot = prefabInstance.GetComponent<SpecialCrystalBuyFinishDialog>();

			dialog.SetSize( DialogBase.Size.M );
			dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
			dialog.onPushButton1 = delegate() {
				ReloadMyPage();
			};
			dialog.SetObj( buyDialogRoot.gameObject );
			buyDialogRoot._dialog = dialog;
			buyDialogRoot._specialCrystalInfo = info;
			buyDialogRoot._productName = productName;

		} else {
			dialog.SetSize( DialogBase.Size.S );
			dialog.SetText( Wizard.Data.SystemText.Get("MyPage_0059",new string[] { productName } ));
			dialog.SetButtonLayout( DialogBase.ButtonLayout.CloseBtn );

			dialog.onPushButton1 = delegate() {
				ReloadMyPage();
			};
		}

		dialog.onCloseWithoutSelect = delegate(){ 
			ReloadMyPage();
		};
	}

	/// <summary>
	/// Reloads only when MyPage is the current scene; anywhere else it does nothing.
	/// </summary>
	public static void ReloadMyPage(){
		if ( UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.MyPage ){
			// マイページタブを更新するため、現在のページをリロード
			UIManager.GetInstance().ChangeViewScene ( UIManager.ViewScene.MyPage );
		}
	}

	/// <summary>
	/// Runs only for the extra-result content; Create sets the info and name fields right after
	/// Instantiate, before Unity calls Start.
	/// </summary>
	IEnumerator Start()
	{
		_label.text = Wizard.Data.SystemText.Get("MyPage_0059",new string[] { _productName } );
		_nextSceneLabel.text = SceneTransition.TransitionData.GetTransitionText( _specialCrystalInfo.ResultDialogNextSceneClick );
		
		Cute.ResourcesManager resourceManager = Cute.Toolbox.ResourcesManager;
		string bgPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath( _specialCrystalInfo.ExtraResultDialogBGImageFileName, Cute.ResourcesManager.AssetLoadPathType.SpecialCrystal, false );
		_assetList.Add( bgPath );
		// The background finishes loading before it is assigned, and its path stays in _assetList
		// so OnDestroy can remove it.
		yield return StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetAsync( bgPath ) );

		_tipsTexture.mainTexture = resourceManager.LoadObject( resourceManager.GetAssetTypePath( _specialCrystalInfo.ExtraResultDialogBGImageFileName, Cute.ResourcesManager.AssetLoadPathType.SpecialCrystal, true ), true ) as Texture;

		// ボタンを押すと、設定された画面へ遷移する

		UIEventListener.Get( _goToShopButton.gameObject ).onClick = delegate( GameObject o ) {
			// Both buttons lead to the same handler.
			OnClickNextSceneButton();
		};
		UIEventListener.Get( _goToShopButton2.gameObject ).onClick = delegate( GameObject o ) {
			OnClickNextSceneButton();
		};

	}

	void OnDestroy()
	{
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup( _assetList );
		_assetList.Clear();
	}





	private void OnClickNextSceneButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

		// The scene and status come from the offer's result-dialog settings.
		MyPageBannerBase.SceneChangeBySetting( _specialCrystalInfo.ResultDialogNextSceneClick, _specialCrystalInfo.ResultDialogNextSceneStatus );

		// ダイアログを閉じておく              
		_dialog.Close();
	}
}
