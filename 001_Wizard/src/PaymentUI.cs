/*
 * Shows the purchase-related dialogs (success, failure, cancel, timeout, product-list failure), a
 * centered loading indicator tied to a purchase timer, and a PC purchase confirmation. All text
 * comes from keyed lookups in Data.SystemText. Most methods build their dialog through the private
 * createNewDialog helper, which gives an OK-only layout at panel depth 3000. StartLoading and
 * StopLoading work as a pair around PaymentImpl's timer. Both timeout handlers show nothing while
 * a battle manager instance exists.
 */
using System.Collections;

using UnityEngine;

using Wizard;

using static Cute.Toolbox;

public class PaymentUI
{
    /// <summary>
	/// Googleプレイでのポイント購入報酬付与
	/// </summary>
	public IEnumerator GooglePlayPointRewardFinished (string message) {
	    // As a coroutine this must be started through StartCoroutine. It waits half a second
	    // before the polling loop below, then yields one frame per check.
	    yield return new WaitForSeconds(0.5f);
		// 通信中や他のダイアログが開いている間は待機
		while (NetworkManager.isConnect || NetworkManager.isTimeOut || NetworkManager.isError || UIManager.GetInstance().isOpenDialog()) {
			yield return null;
		}

        // Common_0021 is used as the title and the caller's message as the body, with the helper's
        // default size S.
        createNewDialog(Data.SystemText.Get("Common_0021"), message);
	}

	/// <summary>
    /// 購入成功
    /// </summary>
    /// <param name="name">アイテム名</param>
    /// <param name="amount">アイテム個数</param>
    /// <param name="sum">代金</param>
    public  void PurchaseFinished (string name = "", int amount = 0, int sum = 0) {

        // A null or empty name falls back to the Common_0201 text, so Shop_0022 always has a name
        // to insert.
        if (string.IsNullOrEmpty(name)) {
            name = Data.SystemText.Get("Common_0201");
        }
        string message = Data.SystemText.Get("Shop_0022", name);
        createNewDialog(string.Empty, message);
    }

    /// <summary>
    /// 購入失敗
    /// </summary>
    /// <param name="name">アイテム名</param>
    /// <param name="amount">アイテム個数</param>
    /// <param name="sum">代金</param>
    public  void PurchaseFailed (string name = "", int amount = 0, int sum = 0) {
        SystemText c_sText = Data.SystemText;
        // The failure and cancel dialogs share the Shop_0025 title and differ only in their
        // message key (Shop_0084 versus Shop_0085).
        string title = c_sText.Get("Shop_0025");
        string message = c_sText.Get("Shop_0084");
        createNewDialog(title, message);
    }

    /// <summary>
    /// 購入キャンセル
    /// </summary>
    /// <param name="name">アイテム名</param>
    /// <param name="amount">アイテム個数</param>
    /// <param name="sum">代金</param>
    public  void PurchaseCancelled (string name = "", int amount = 0, int sum = 0) {

        SystemText c_sText = Data.SystemText;
        string title = c_sText.Get("Shop_0025");
        string message = c_sText.Get("Shop_0085");

        createNewDialog(title, message);
    }

    /// <summary>
    /// 購入処理でタイムアウト
    /// </summary>
    /// <param name="message">メッセージ</param>
    /// <param name="title">タイトル</param>
    /// <param name="size">ダイアログサイズ</param>
    public  void PurchaseTimeOut (string message = "", string title = "", DialogBase.Size size = DialogBase.Size.M) {
        // Any existing battle manager makes this return without a dialog, so a timeout during a
        // battle shows nothing here.
        if (BattleMgrBase.GetIns() != null) {
            return;
        }

        var c_sText = Data.SystemText;
        // Title and message fall back independently. For example, passing only a message gives the
        // Shop_0025 title with that message.
        if (string.IsNullOrEmpty(title)) {
            title = c_sText.Get("Shop_0025");
        }
        if (string.IsNullOrEmpty(message)) {
            message = c_sText.Get("Shop_0086");
        }
        createNewDialog(title, message, size);
    }

    /// <summary>
    /// 商品一覧取得に失敗
    /// </summary>
    public  void ProductListInitTimeOut () {
        if (BattleMgrBase.GetIns() != null) {
            return;
        }

        SystemText c_sText = Data.SystemText;
        string title = c_sText.Get("Shop_0094");
        string message = c_sText.Get("Shop_0093");
        // The size is passed explicitly as M here, instead of the helper's default S.
        createNewDialog(title, message, DialogBase.Size.M);
    }

    public  void StartLoading (bool useTimeCount = false, bool forProductListInit = false) {
        // The overlay is shown either way. Only useTimeCount starts PaymentImpl's timer, and
        // forProductListInit is passed through to it.
        if (useTimeCount) {
            PaymentImpl.GetInstance().StartTimeCount(forProductListInit);
        }
        UIManager.GetInstance().createInSceneCenterLoading();
    }

    public  void StopLoading () {
        // This always stops the timer, even when StartLoading did not start one, and then closes
        // the center loading.
        PaymentImpl.GetInstance().StopTimeCount();
        UIManager.GetInstance().closeInSceneCenterLoading(true);
    }

    /// <summary>
    /// ネイティブタイトル・メッセージのダイアログ生成
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="message">メッセージ</param>
    /// <param name="size">ダイアログサイズ</param>
    static void createNewDialog (string title, string message, DialogBase.Size size = DialogBase.Size.S) {
        // The comparison is against string.Empty only, so a null title still reaches
        // SetTitleLabel. The button layout is set before the text and size.
        DialogBase c_dialog = UIManager.GetInstance().CreateDialogClose(false);
        // ダイアログ上にメッセージを設定
        c_dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        if (title != string.Empty) {
            c_dialog.SetTitleLabel(title);
        }
        c_dialog.SetText(message, false);
        c_dialog.SetSize(size);
        c_dialog.SetPanelDepth(3000);
    }

	/// <summary>
    /// テキスト取得
    /// </summary>
    /// <returns>The text.</returns>
    /// <param name="text_id">Text identifier.</param>
    public string GetText (string text_id) {
        string text = string.Empty;
        SystemText c_sText = Data.SystemText;
        // This returns whatever Data.SystemText gives for the id, with no fallback.
        text = c_sText.Get(text_id);
        return text;
    }
	
	// PC版用
	public void PurchaseConfirm(string productId, string name = "", int amount = 0, int sum = 0) {

        // The same empty-name fallback as PurchaseFinished is used. The dialog is created first,
        // so each branch below can attach its own button delegate.
        if (string.IsNullOrEmpty(name)) {
            name = Data.SystemText.Get("Common_0201");
        }

        DialogBase c_dialog = UIManager.GetInstance().CreateDialogClose(false);

        string message = string.Empty;
        // When amount is at most sum (for example 100 and 300), the Shop_0110 message is shown and
        // the blue button completes the purchase through PaymentPC for productId. Otherwise
        // Shop_0111 is shown and the button opens a web page with Application.OpenURL.
        if (amount <= sum) {
            message = Data.SystemText.Get("Shop_0110", name, sum.ToString());
            c_dialog.SetButtonDelegate(new EventDelegate(
            () => {
            
                  PaymentPC.GetInstance().purchaceFinish(productId);
            
            }
            ), null, null, null);
        }

        else {
            message = Data.SystemText.Get("Shop_0111", name, sum.ToString());
            c_dialog.SetButtonDelegate(
            new EventDelegate(() => {
                Application.OpenURL("https://point.dmm.com/choice/pay");
            }), null, null, null);
        }

        c_dialog.SetText(message, false);
        // The delegate set above takes the first slot and the other three slots are null. The
        // layout adds a cancel button alongside the blue one.
        c_dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        c_dialog.SetTitleLabel(Data.SystemText.Get("Shop_0003"));
        c_dialog.SetSize(DialogBase.Size.M);
        c_dialog.SetPanelDepth(3000);
    }

	public void PurchaseFailedPC(Cute.NetworkTask.ResultCode resultCode) {
        // Only a TimeOut result produces a dialog. The dialog is created from the TIMEOUT_NORETRY
        // error entry, then its title and text are replaced.
        if (resultCode == Cute.NetworkTask.ResultCode.TimeOut) {
            var dialog = Wizard.ErrorDialog.Dialog.Create("TIMEOUT_NORETRY");
            SystemText c_sText = Data.SystemText;
            dialog.SetTitleLabel(c_sText.Get("ErrorHeader_0012"));
            dialog.SetText(c_sText.Get("Error_0006"), false);
        }
	}

}
