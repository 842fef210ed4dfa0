/*
 * Runs the crystal shop dialog. On Start it hides products whose purchase count has reached their
 * limit, fills the scroll view with one buy row for each remaining product, and then shows either
 * the birth-month entry window or the item list. Birth entry goes from input validation to a
 * confirmation dialog, a network update, and then either an under-age warning or the list. A buy
 * click carries the product's index in its button name into the purchase confirmation and payment
 * start. A successful payment can hide a product that hit its limit and rebuild the rows, and an
 * optional product id requests a one-time animated scroll to its row.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

public class CreateItemList : MonoBehaviour
{
    /// <summary>
    /// Set in Start and returned by GetInstance, so GetInstance yields null until an instance has
    /// started, and the most recently started instance replaces any earlier one.
    /// </summary>
    private static CreateItemList main;

    [SerializeField]
    private GameObject ItemListObj;

    [SerializeField]
    private GameObject BirthInputObj;

    [SerializeField]
    private NguiObjs BuyButtons;

    [SerializeField]
    private UIScrollView CrystalScrollView;

    [SerializeField]
    private UIScrollBar ScrollBar;

    [SerializeField]
    private GameObject ButtonBase;

    [SerializeField]
    private GameObject OneButtonBase;

    [SerializeField]
    private UILabel BtnInfo0Label;

    [SerializeField]
    private UILabel BtnInfo1Label;

    [SerializeField]
    private UILabel OneButtonLabel;

    [SerializeField]
    private TweenAlpha ItemListWindowAlpha;

    [SerializeField]
    private TweenAlpha BirthWindowAlpha;

    [SerializeField]
    private UILabel MyCrystalNumLabel;

    [SerializeField]
    private GameObject BtnFundSettlementObj;

    [SerializeField]
    private GameObject BtnLegalObj;

    [SerializeField]
    private UILabel BirthLabel1;

    [SerializeField]
    private UILabel BirthLabel2;

    [SerializeField]
    private UILabel BirthAgeLabel;

    [SerializeField]
    private UILabel BirthLimitLabel;

    [SerializeField]
    private UILabel BirthPriceLabel;

    [SerializeField]
    private UILabel BirthWarnLabel;

    [SerializeField]
    private UILabel InputExampleLabel;

    [SerializeField]
    private UIInput UIInputObject;

    [SerializeField]
    private GameObject _noInputCollider;

    /// <summary>
    /// Server Unix time in seconds, paired with the realtimeSinceStartup value taken at the same
    /// moment. IsChildCheckDialog adds the elapsed real time to estimate the current server time,
    /// and skips the age check entirely while this stays 0.
    /// </summary>
    public static int BirthDayUpdateServerTime = 0;

    public static float BirthDayUpdateRealTime = 0f;

    /// <summary>
    /// Index into PaymentPC.ProductIdList, parsed from the clicked button's name and read by
    /// StartPaymentDialog.
    /// </summary>
    private int ProductIndex;

    private NetworkManager networkManager;

    private DateTime NowTime;

    /// <summary>
    /// Buy rows created by InitScrollView, in display order. StartScrollToIndex indexes it, and
    /// PaymentSuccessed destroys its rows before a rebuild.
    /// </summary>
    private List<NguiObjs> _itemObjectList;

    [HideInInspector]
    public DialogBase ParentDialogBase;

    private const int BIRTH_DAY_NUMBER_DIGITS = 6;

    private const int CHILD_YEAR = 20;

    private const int CRYSTAL_LIMIT_UNDER = 2500;

    private const int CRYSTAL_LIMIT_TOP = 5000;

    private const int EN_LIMIT_UNDER = 5000;

    private const int EN_LIMIT_TOP = 10000;

    private const int ERROR_WINDOW_DEPTH = 50;

    private const string DEFAULT_BIRTH_DAY = "0";

    private const string FORMAT_CONVERT_DATE_BIRTH = "{0}/{1}/15";

    private const int NGUI_SEPARATOR = 0;

    private const int NGUI_ITEM_SPRITE = 0;

    /// <summary>
    /// Product id chosen in StartPaymentDialog and handed to purchaceStart when the user confirms.
    /// </summary>
    private string productId = string.Empty;

    /// <summary>
    /// Raw input captured when the birth confirm button is pressed and sent to the server by
    /// BirthUpdateTask.
    /// </summary>
    private string DateOfBirth = string.Empty;

    /// <summary>
    /// One-shot scroll request. CheckScrollToItem consumes it and sets it back to null once the
    /// scroll view is active and enabled.
    /// </summary>
    public string ScrollToProductId = null;

    /// <summary>
    /// CSV ids of products whose purchase count has reached their limit; rows for these ids are
    /// left out of the scroll view.
    /// </summary>
    private List<string> _notDispItemList = new List<string>();

    /// <summary>
    /// Last tween value applied to the scroll view, so ScrollViewUpdate can move by the difference
    /// between successive values.
    /// </summary>
    private Vector3 _lastScrollPosition;

    private const float SCROLL_OFFSET = 10f;

    private const float SCROLL_DELAY = 0f;

    private const float SCROLL_DELAY_LONG = 0f;

    private const float SCROLL_TIME = 0f;

    /// <summary>
    /// When true, a finished birthday update calls OnFinishUpdateBirthday instead of continuing to
    /// the item list.
    /// </summary>
    public bool IsOnlyInputBirthday { get; set; }

    public Action OnFinishUpdateBirthday { get; set; }

    public static CreateItemList GetInstance()
    {
        return main;
    }

    private void Start()
    {
        main = this;
        if (networkManager == null)
        {
            networkManager = Toolbox.NetworkManager;
        }
        SystemText systemText = Data.SystemText;
        PaymentPC instance = PaymentPC.GetInstance();
        // PaymentSuccessed runs after each consumed purchase so that a product reaching its limit
        // can be removed from the rows.
        instance.ConsumePurchaseSucceeded += PaymentSuccessed;
        BirthLabel1.text = systemText.Get("Shop_0029");
        BirthLabel2.text = systemText.Get("Shop_0030");
        BirthAgeLabel.text = systemText.Get("Shop_0035") + "\n" + systemText.Get("Shop_0036") + "\n" + systemText.Get("Shop_0037");
        BirthLimitLabel.text = systemText.Get("Shop_0038") + "\n" + systemText.Get("Shop_0038") + "\n" + systemText.Get("Shop_0040");
        BirthPriceLabel.text = systemText.Get("Shop_0105", string.Format("{0:N0}", 5000)) + "\n" + systemText.Get("Shop_0105", string.Format("{0:N0}", EN_LIMIT_TOP));
        BirthWarnLabel.text = systemText.Get("Shop_0031");
        InputExampleLabel.text = systemText.Get("Shop_0068");
        InputExampleLabel.gameObject.SetActive(true);
        // Disables the first dialog button while birth input is pending; BirthInputOnChange
        // enables it at six characters, and the list branch below enables it directly.
        ParentDialogBase.SetButtonDisable(true, false, false, false);
        Dictionary<string, string> productPurchaseLimitList = instance.ProductPurchaseLimitList;
        Dictionary<string, string> productPurchaseNumberList = instance.ProductPurchaseNumberList;
        Dictionary<string, string> productCsvIdList = instance.ProductCsvIdList;
        _notDispItemList.Clear();
        // A product is hidden when its bought count is at or above its limit, both looked up by
        // CSV id. For example, limit "3" with count "3" hides it. Products with no count entry
        // stay visible, and a non-numeric entry makes int.Parse throw.
        if (productPurchaseNumberList.Count != 0)
        {
            foreach (KeyValuePair<string, string> item in productCsvIdList)
            {
                if (productPurchaseNumberList.ContainsKey(item.Value) && int.Parse(productPurchaseLimitList[item.Value]) <= int.Parse(productPurchaseNumberList[item.Value]))
                {
                    _notDispItemList.Add(item.Value);
                }
            }
        }
        // The rows are built even when the birthday window opens first, so they already exist when
        // ActivateItemList shows the list.
        InitScrollView(_notDispItemList);
        UpdateCrystalCount();
        // A stored birthday of "0" means none has been entered. Only the entry window fades in,
        // and the early return skips the list and close-button setup below.
        if (IsBirthdayNotInput())
        {
            BirthInputObj.SetActive(true);
            BirthWindowAlpha.PlayForward();
            return;
        }
        ItemListObj.SetActive(true);
        ItemListWindowAlpha.PlayForward();
        ParentDialogBase.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
        ParentDialogBase.SetButtonDisable(false, false, false, false);
        // In the close-only layout, button 1 closes the whole shop dialog.
        ParentDialogBase.onPushButton1 = delegate
        {
            ParentDialogBase.Close();
        };
        UIManager.GetInstance().closeInSceneCenterLoading();
        CrystalScrollView.ResetPosition();
        ScrollBar.value = 0f;
    }

    public static bool IsBirthdayNotInput()
    {
        return PlayerStaticData.UserBirthDay == "0";
    }

    private void Update()
    {
        // Polled every frame so a scroll request set after Start still fires once the list becomes
        // active.
        CheckScrollToItem(0f);
        // The input hint is managed only while no six-character birthday is stored: it is hidden
        // while the field has focus and shown again when the field is unfocused and empty.
        if (PlayerStaticData.UserBirthDay.Length != 6)
        {
            if (UIInputObject.isSelected)
            {
                InputExampleLabel.gameObject.SetActive(false);
            }
            else if (UIInputObject.value.Length == 0)
            {
                InputExampleLabel.gameObject.SetActive(true);
            }
        }
    }

    protected void InitScrollView(List<string> inDeleteIdList = null)
    {
        PaymentPC instance = PaymentPC.GetInstance();
        List<string> productIdList = instance.ProductIdList;
        Dictionary<string, string> productCsvIdList = instance.ProductCsvIdList;
        Dictionary<string, string> productNameList = instance.ProductNameList;
        Dictionary<string, string> formatProductPriceList = instance.FormatProductPriceList;
        Dictionary<string, string> productImageNameList = instance.ProductImageNameList;
        Dictionary<string, bool> productIsSpecialShop = instance.ProductIsSpecialShop;
        SystemText systemText = Data.SystemText;
        float num = 0f;
        float num2 = 0f;
        int num3 = 0;
        // num3 counts rows actually placed, num2 is the row height, and num is the offset of the
        // latest row, so skipped products leave no gap.
        _itemObjectList = new List<NguiObjs>(productIdList.Count);
        for (int i = 0; i < productIdList.Count; i++)
        {
            string text = productIdList[i];
            // A product is skipped when its CSV id is in the hidden list, when it belongs to the
            // special shop, or when it lacks a name or formatted price. The first two checks index
            // their dictionaries directly, so a product id missing from them throws
            // KeyNotFoundException.
            if (inDeleteIdList != null && inDeleteIdList.Contains(productCsvIdList[text]))
            {
                continue;
            }
            if (productIsSpecialShop[text])
            {
                continue;
            }
            if (!productNameList.ContainsKey(text) || !formatProductPriceList.ContainsKey(text))
            {
                continue;
            }
            NguiObjs component = NGUITools.AddChild(CrystalScrollView.gameObject, BuyButtons.gameObject).GetComponent<NguiObjs>();
            _itemObjectList.Add(component);
            component.gameObject.SetActive(true);
            component.labels[0].text = productNameList[text];
            component.labels[1].text = systemText.Get("Shop_0083") + "￥" + formatProductPriceList[text];
            component.labels[2].text = systemText.Get("Shop_0041");
            // The button is named with i, the index in the full ProductIdList rather than the
            // placed-row count, so the click handler can parse it back into that list. For
            // example, if product 0 is hidden, the first row's button is named "1".
            component.buttons[0].gameObject.name = i.ToString();
            UIEventListener.Get(component.buttons[0].gameObject).onClick += BuyCrystalButtonClickCallBack;
            UISprite component2 = component.GetComponent<UISprite>();
            num2 = component2.height;
            // Each row sits one row height below the previous one: with height 100, the third
            // placed row (num3 = 2) goes to y = -200.
            num = (float)num3 * num2;
            component.transform.localPosition = new Vector3(0f, 0f - num, 0f);
            component.sprites[0].spriteName = productImageNameList[text];
            if (i == productIdList.Count - 1)
            {
                component.objs[0].SetActive(false);
            }
            else
            {
                component.objs[0].SetActive(true);
            }
            num3++;
        }
        OneButtonBase.SetActive(false);
        // Places the button block under the last row. With three rows of height 100, num is 200
        // and the block lands at y = -250; with no rows, it stays at 0.
        ButtonBase.transform.localPosition = new Vector3(0f, 0f - (num + num2 / 2f), 0f);
        BtnInfo0Label.text = systemText.Get("Shop_0075");
        BtnInfo1Label.text = systemText.Get("Shop_0076");
        // Resetting position and scroll bar after populating means a rebuild also starts from the
        // top.
        CrystalScrollView.ResetPosition();
        ScrollBar.value = 0f;
    }

    private void _PaymentListErrorDialog()
    {
        // The error dialog appears only when no battle manager instance exists.
        if (!(BattleMgrBase.GetIns() != null))
        {
            DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
            dialogBase.SetTitleLabel(Data.SystemText.Get("Shop_0094"));
            dialogBase.SetText(Data.SystemText.Get("Shop_0093"), false);
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialogBase.SetPanelDepth(100);
        }
    }

    public void BirthUpdateButtonClickCallBack()
    {
        DateOfBirth = UIInputObject.value;
        DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
        // The dialog invokes BirthUpdateTask by this method-name string when confirmed, so
        // renaming that method breaks the confirmation.
        dialogBase.SetReturnMsg(base.gameObject, "BirthUpdateTask");
        dialogBase.SetTitleLabel(Data.SystemText.Get("Shop_0070"));
        // Reads the input as year then month and uses day 15. For example, "200005" becomes
        // "2000/05/15". Substring throws if fewer than six characters were entered.
        string dateTime = DateOfBirth.Substring(0, 4) + "/" + DateOfBirth.Substring(4, 2) + "/15";
        DateTime result;
        // On a successful parse the month is shown as a localized year and month after conversion
        // to UTC; otherwise the raw input is shown.
        if (DateTime.TryParse(dateTime, out result))
        {
            result = TimeZoneInfo.ConvertTimeToUtc(result);
            string text = ConvertTime.ToLocal(result, ConvertTime.FORMAT.YEAR_MONTH);
            dialogBase.SetText(Data.SystemText.Get("Shop_0071", text), false);
        }
        else
        {
            dialogBase.SetText(Data.SystemText.Get("Shop_0071", DateOfBirth), false);
        }
        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialogBase.SetButtonText(Data.SystemText.Get("Dia_BuyCrystal_002_Button"));
        dialogBase.SetPanelDepth(100);
    }

    private void BirthUpdateTask()
    {
        UpdateBirthTask updateBirthTask = new UpdateBirthTask();
        updateBirthTask.SetParameter(DateOfBirth);
        // OnUpdateBirthFinished runs when the request completes.
        StartCoroutine(networkManager.Connect(updateBirthTask, OnUpdateBirthFinished, null, null, true));
    }

    private void OnUpdateBirthFinished(NetworkTask.ResultCode code)
    {
        // The field's value becomes the stored birthday, so IsBirthdayNotInput and
        // IsChildCheckDialog read the new month from here on.
        PlayerStaticData.UserBirthDay = UIInputObject.value;
        DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
        dialogBase.SetTitleLabel(Data.SystemText.Get("Dia_BuyCrystal_003_Title"));
        dialogBase.SetText(Data.SystemText.Get("Shop_0069"), false);
        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dialogBase.SetPanelDepth(100);
        // In birthday-only mode the caller's callback runs when the dialog closes; otherwise the
        // shop continues to the item list.
        if (!IsOnlyInputBirthday)
        {
            dialogBase.OnClose = BirthCloseAndItemOpen;
        }
        else
        {
            dialogBase.OnClose = delegate
            {
                OnFinishUpdateBirthday.Call();
            };
        }
    }

    protected void BirthCloseAndItemOpen()
    {
        // Fades the birthday window out, then either shows the under-age warning first or opens
        // the list directly; the warning's OnClose also leads to ActivateItemList.
        BirthWindowAlpha.PlayReverse();
        if (IsChildCheckDialog())
        {
            ChildWarningDialog();
        }
        else
        {
            ActivateItemList();
        }
    }

    private void ActivateItemList()
    {
        ItemListObj.SetActive(true);
        ParentDialogBase.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
        ParentDialogBase.SetButtonDisable(false, false, false, false);
        ParentDialogBase.onPushButton1 = delegate
        {
            ParentDialogBase.Close();
        };
        ItemListWindowAlpha.PlayForward();
        // Picks up a pending scroll request now that the list is visible.
        CheckScrollToItem(0f);
    }

    public void BirthCancelButtonClickCallBack()
    {
        ParentDialogBase.CloseWithoutSelect();
    }

    public void BirthInputOnChange()
    {
        if (UIInputObject.value.Length == 6)
        {
            ParentDialogBase.SetButtonDisable(false, false, false, false);
        }
        else
        {
            ParentDialogBase.SetButtonDisable(true, false, false, false);
        }
    }

    private void ChildWarningDialog()
    {
        DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
        dialogBase.SetTitleLabel(Data.SystemText.Get("Shop_0078"));
        dialogBase.SetText(Data.SystemText.Get("Shop_0079"), false);
        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dialogBase.SetPanelDepth(100);
        dialogBase.OnClose = ActivateItemList;
    }

    private void BuyCrystalButtonClickCallBack(GameObject g)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        // The name holds the product index assigned in InitScrollView.
        ProductIndex = int.Parse(g.name);
        StartPaymentDialog();
    }

    private void StartPaymentDialog()
    {
        PaymentPC instance = PaymentPC.GetInstance();
        productId = instance.ProductIdList[ProductIndex];
        Dictionary<string, string> productNameList = instance.ProductNameList;
        // There are two confirmation styles. The loot-box notice dialog receives the handlers as
        // delegates, while the standard dialog names StartPayment and CancelPayment as strings, so
        // those method names must stay as they are.
        if (PlayerStaticData.IsPurchaseNotificationOfLootBox())
        {
            UIManager.GetInstance().CreatePurchaseNotificationLootBoxDialog(Data.SystemText.Get("Dia_BuyCrystal_004_Title"), productNameList[productId], StartPayment, CancelPayment);
            return;
        }
        DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
        dialogBase.SetTitleLabel(Data.SystemText.Get("Dia_BuyCrystal_004_Title"));
        dialogBase.SetText(Data.SystemText.Get("Shop_0017", productNameList[productId]), false);
        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialogBase.SetButtonText(Data.SystemText.Get("Dia_BuyCrystal_004_Button"));
        dialogBase.SetReturnMsg(base.gameObject, "StartPayment", "CancelPayment");
        dialogBase.SetPanelDepth(100);
    }

    private void CancelPayment()
    {
        UIManager.GetInstance().DestroyWebView();
    }

    private void StartPayment()
    {
        // The outcome arrives through ConsumePurchaseSucceeded, which triggers PaymentSuccessed.
        PaymentPC.GetInstance().purchaceStart(productId, false);
    }

    private void PaymentSuccessed()
    {
        // Any exception here is logged and not rethrown.
        try
        {
            PaymentPC instance = PaymentPC.GetInstance();
            Dictionary<string, string> productPurchaseLimitList = instance.ProductPurchaseLimitList;
            string text = Data.Load.data.user_crystal_count._lastPaymentId;
            int lastPaymentItemBuyNumber = Data.Load.data.user_crystal_count._lastPaymentItemBuyNumber;
            // Acts only when the last purchased product's buy count has reached its limit (for
            // example, limit "1" and count 1). The id then joins the hidden list once, every
            // existing row is destroyed, and the rows are rebuilt without it.
            if (text != null && int.Parse(productPurchaseLimitList[text]) <= lastPaymentItemBuyNumber)
            {
                if (!_notDispItemList.Contains(text))
                {
                    _notDispItemList.Add(text);
                }
                for (int i = 0; i < _itemObjectList.Count; i++)
                {
                    UnityEngine.Object.Destroy(_itemObjectList[i].gameObject);
                }
                _itemObjectList.Clear();
                InitScrollView(_notDispItemList);
            }
        }
        catch (Exception ex)
        {
            LocalLog.AccumulateTraceLog("Payment suceeded but exception is captured :" + ex);
        }
    }

    public void UpdateCrystalCount()
    {
        MyCrystalNumLabel.text = PlayerStaticData.UserCrystalCount.ToString();
    }

    public void FundSettlementButtonClickCallBack()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        UIManager.GetInstance().OpenWebView(UIManager.WebViewType.FUND_SETTLEMENT);
    }

    public void LegalButtonClickCallBack()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        UIManager.GetInstance().OpenWebView(UIManager.WebViewType.LEGALTEXT);
    }

    public void OneButtonClickCallBack()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
    }

    public bool IsChildCheckDialog()
    {
        // Without a recorded server time, the player is never treated as under age.
        if (BirthDayUpdateServerTime != 0)
        {
            int year = int.Parse(PlayerStaticData.UserBirthDay.Substring(0, 4));
            int month = int.Parse(PlayerStaticData.UserBirthDay.Substring(4, 2));
            DateTime dateTime = new DateTime(year, month, 1);
            // The birth month starts on day 1. The current time is server time plus seconds
            // elapsed since it was recorded: 1,600,000,000 taken at realtime 100 and read at
            // realtime 160 gives 1,600,000,060.
            DateTime dateTime2 = UnixTimeToDateTime(BirthDayUpdateServerTime + (int)(Time.realtimeSinceStartup - BirthDayUpdateRealTime));
            DateTime dateTime3 = new DateTime(1, 1, 1);
            TimeSpan timeSpan = dateTime2 - dateTime;
            // Age comes from adding the elapsed span to 1 January of year 1 and subtracting 1 from
            // the resulting year. Born 2000/01 and checked on 2020/01/10 gives 0021/01/10, an age
            // of 20 in month index 0, which still returns true. Checked on 2020/02/10 it gives
            // month index 1 and returns false.
            int year2 = (dateTime3 + timeSpan).Year;
            DateTime dateTime4 = dateTime3 + timeSpan;
            if (year2 - 1 < 20 || (year2 - 1 == 20 && dateTime4.Month - 1 == 0))
            {
                return true;
            }
            return false;
        }
        return false;
    }

    protected DateTime UnixTimeToDateTime(int unixTime)
    {
        DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return dateTime.AddSeconds(unixTime);
    }

    private void StartScrollToIndex(int index, float delay)
    {
        Vector3 localPosition = CrystalScrollView.transform.localPosition;
        // The target is the scroll view position minus the row's position, shifted in y by
        // SCROLL_OFFSET (10).
        Vector3 vector = localPosition - _itemObjectList[index].transform.localPosition;
        vector.y += SCROLL_OFFSET;
        _lastScrollPosition = localPosition;
        // The collider blocks input until the tween's oncomplete calls DeactivateCollider. iTween
        // finds ScrollViewUpdate and DeactivateCollider by name on this object, so those names
        // must stay as they are.
        _noInputCollider.SetActive(true);
        iTween.ValueTo(base.gameObject, iTween.Hash("from", localPosition, "to", vector, "delay", delay, "time", 0f, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "ScrollViewUpdate", "oncomplete", "DeactivateCollider"));
    }

    private void ScrollViewUpdate(Vector3 v)
    {
        // Applies only the change since the last tween value, so the summed moves equal the full
        // distance. RestrictWithinBounds then keeps the view within its content.
        CrystalScrollView.MoveRelative(v - _lastScrollPosition);
        CrystalScrollView.RestrictWithinBounds(true);
        _lastScrollPosition = v;
    }

    private void DeactivateCollider()
    {
        _noInputCollider.SetActive(false);
    }

    private int GetIndexFromProductId(string id)
    {
        List<string> idList = PaymentPC.GetInstance().IdList;
        // Hidden products are removed from the id list first so the position matches the filtered
        // row order. FindIndex returns -1 when the id is absent.
        if (_notDispItemList != null)
        {
            for (int i = 0; i < _notDispItemList.Count; i++)
            {
                idList.Remove(_notDispItemList[i]);
            }
        }
        int num = idList.FindIndex((string x) => x == id);
        return num;
    }

    private void CheckScrollToItem(float delay)
    {
        if (this.CrystalScrollView.isActiveAndEnabled && !string.IsNullOrEmpty(this.ScrollToProductId))
        {
            int num = this.GetIndexFromProductId(this.ScrollToProductId);
            // Index 0 and a missing id (-1) both skip scrolling. The request is cleared either
            // way, so it fires at most once.
            if (num > 0)
            {
                this.StartScrollToIndex(num, delay);
            }
            this.ScrollToProductId = null;
        }
    }
}
