/*
 * Shows the network layer's loading indicator and error dialogs through one shared instance. Two
 * pieces of state tie the methods together. The first is keepLastRequest, which the retry and
 * my-page dialogs set while open so a second error cannot stack another dialog, and which the
 * network side reads through IsKeepLastRequest. The second is _errorDialog, the last dialog stored
 * for IsOpenErrorDialog and CloseErrorDialog. Most dialogs come from the ErrorDialog table by
 * result code or string id. The retry, my-page, go-to-title and retry-fail dialogs are built by
 * hand and send button presses back to the network manager's GameObject by message name.
 */
using System;

using Wizard;
using Cute;

using UnityEngine;

using Wizard.ErrorDialog;
using Wizard.Scripts.UI;

using ErrorDialogData = Wizard.ErrorDialog.Data;

namespace Wizard
{
    public class NetworkUI : INetworkUI
    {
        /// <summary>
        /// The shared instance handed out by GetInstance, created on the first request and never
        /// reset here.
        /// </summary>
        private static NetworkUI instance;
        
        /// <summary>
        /// Holds the last dialog stored by an Open method. Opening another overwrites it without
        /// closing the first.
        /// </summary>
        private DialogBase _errorDialog;
        
        /// <summary>
        /// エラーダイアログの深度
        /// </summary>
        private const int DEAPTH = 6000;

        /// <summary>
        /// Result code looked up in the ErrorDialog table by OpenGotoStoreErrorPopup.
        /// </summary>
        private const int PC_ERROR_NEW_VERSION_AVAILABLE = 214;

        /// <summary>
        /// True while a retry or my-page error dialog is open. Their OnClose handlers set it back
        /// to false, and OpenGoToTitleErrorPopUp and OpenRetryFailErrorPopup force it to false.
        /// </summary>
        public bool keepLastRequest;

        public NetworkUI()
        {
            this.keepLastRequest = false;
        }

        /// <summary>
        /// Creates the instance lazily on the first call. The public constructor still allows
        /// separate instances, each with its own flag and dialog.
        /// </summary>
        public static NetworkUI GetInstance()
        {
            if (instance == null)
            {
                instance = new NetworkUI();
            }
            return instance;
        }

        /// <summary>
        /// リトライが押されるまで
        /// 通信を止めます
        /// </summary>
        /// <returns>まつべきならtrue</returns>
        public bool IsKeepLastRequest()
        {
            return this.keepLastRequest;
        }

        public void SetKeepLastRequest(bool flag)
        {
            this.keepLastRequest = flag;
        }


        /// <summary>
        /// ローディングを開始する
        /// </summary>
        public void StartLoading(bool notEditor)
        {
            if (notEditor)
            {
                UIManager.GetInstance().createInSceneCenterLoading(true, false, false);
            }
            else 
            {
                UIManager.GetInstance().createInSceneCenterLoading(true, false, false);
            }
        }

        /// <summary>
        /// ローディングを終了する
        /// </summary>
        public void StopLoading()
        {
            UIManager.GetInstance().closeInSceneCenterLoading(false, false);
        }

        /// <summary>
        /// Systemtextを取得します
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public string GetText(string code)
        {
            // Falls back to the key itself when the text is null or empty. So
            // GetText("System_0012") yields either the localized label or the string
            // "System_0012", never an empty label.
            string errorText = string.Empty;

            SystemText systemText = Data.SystemText;
            errorText = systemText.Get(code);

            if (string.IsNullOrEmpty(errorText))
            {
                errorText = code;
            }

            return errorText;
        }

        /// <summary>
        /// マイページに戻る
        /// </summary>
        public void GoToMypage()
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, null);
        }

        /// <summary>
        /// 再起動みたいなもの
        /// </summary>
        public void SoftwareRest()
        {
            SoftwareReset.exec();
        }

        /// <summary>
        /// リトライボタン、タイトルへ戻るボタンを表示するエラーダイアログを表示します
        /// </summary>
        public void OpenRetryAndToTitleErrorPopUp(string title, string message, string errorCode)
        {
            // While the flag is set, a dialog guarded by it is already up, so this call is dropped
            // instead of stacking a second dialog.
            if (this.keepLastRequest)
            {
                return;
            }

            this.keepLastRequest = true;

            UIManager.GetInstance().closeInSceneCenterLoading(true, false);

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true);
            dialog.SetFadeButtonEnabled(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetPanelDepth(DEAPTH);
            dialog.SetTitleLabel(title);
            dialog.SetText(message);
            // Buttons report back to the network manager's GameObject by message name: the first
            // sends "Retry" and the second "ReturnToTitle". Their labels come from System_0012 and
            // System_0006 in that order.
            dialog.SetReturnMsg(((Component)Toolbox.NetworkManager).gameObject, "Retry", "ReturnToTitle");
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            dialog.SetButtonText(GetText("System_0012"), GetText("System_0006"));
            dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
            dialog.SetVisibleContactButton(true, errorCode);

            // Clearing the flag on close is what lets the next error open a dialog again. This
            // dialog is not stored in _errorDialog, so IsOpenErrorDialog and CloseErrorDialog do
            // not see it.
            dialog.OnClose = delegate {
                keepLastRequest = false;
            };
        }

        /// <summary>
        /// Mypageに戻るボタンを表示するエラーダイアログを表示します
        /// </summary>
        public void OpenGoToMypageErrorPopUp(string title, string message, string errorCode)
        {
            if (this.keepLastRequest)
            {
                return;
            }

            this.keepLastRequest = true;

            UIManager.GetInstance().closeInSceneCenterLoading(true, false);

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true);
            dialog.SetFadeButtonEnabled(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetPanelDepth(DEAPTH);
            // Only an exact empty string falls back to the default title Error_0002 or text
            // System_0011; null is passed through as it is.
            dialog.SetTitleLabel(title == string.Empty ? GetText("Error_0002") : title);
            dialog.SetText(message == string.Empty ? GetText("System_0011") : message);
            // The single gray button sends "GoToMypage" to the network manager's GameObject.
            dialog.SetReturnMsg(((Component)Toolbox.NetworkManager).gameObject, "GoToMypage");
            dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
            dialog.SetButtonText(GetText("System_0010"));
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
            dialog.SetVisibleContactButton(true, errorCode);

            dialog.OnClose = delegate {
                keepLastRequest = false;
            };

            this._errorDialog = dialog;
        }

        public void OpenGoToTitleErrorPopUp(string title, string message, string errorCode)
        {
            // There is no keepLastRequest guard here: the flag is cleared, the dialog always
            // opens, and no OnClose handler is attached.
            this.keepLastRequest = false;
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true);
            dialog.SetFadeButtonEnabled(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetPanelDepth(DEAPTH);
            dialog.SetTitleLabel(title);
            dialog.SetText(message);
            dialog.SetReturnMsg(((Component)Toolbox.NetworkManager).gameObject, "ReturnToTitle");
            // This compares against the localized System_0022 text. A caller passing exactly that
            // title gets the OK layout with its default label; any other title gets one gray
            // button labeled from System_0006.
            if (title == GetText("System_0022")) {
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            }
            else {
                dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
                dialog.SetButtonText(GetText("System_0006"));
                dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
            }
            dialog.SetVisibleContactButton(true, errorCode);

            this._errorDialog = dialog;
        }

        /// <summary>
        /// This method and the result-code wrappers below build the dialog entirely from the
        /// ErrorDialog table entry for the code and only record it in _errorDialog. They neither
        /// check nor change keepLastRequest.
        /// </summary>
        public void OpenCloseOnlyErrorPopUp(int resultCode)
        {
            this._errorDialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
        }

        public void OpenAccountBlockErrorPopUp(int resultCode)
        {
            this._errorDialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
        }

        public void OpenAccountLimitedBlockErrorPopUp(int resultCode, string endTimeText)
        {
            // 言語データの取得
            SystemText	systext = Data.SystemText;
            
            // エラーデータの取得
			ErrorDialogData	data = Wizard.ErrorDialog.Dialog.FindData(id: resultCode);
            
            // ダイアログの表示
            DialogBase	dialog = Wizard.ErrorDialog.Dialog.Create(id:resultCode);
            // Replaces the table body with its BodyId text, filled with one argument: the end time
            // converted by ConvertTime to local TIME_DATE_LONG form.
            dialog.SetText(systext.Get(data.BodyId, new string[] { ConvertTime.ToLocal(endTimeText, ConvertTime.FORMAT.TIME_DATE_LONG) }));
            this._errorDialog = dialog;
        }

        public void OpenOtherServerErrorPopUp(int resultCode)
        {
            this._errorDialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
        }

		public void OpenGotoStoreErrorPopup()
		{
			this._errorDialog = Wizard.ErrorDialog.Dialog.Create(PC_ERROR_NEW_VERSION_AVAILABLE);
		}

		public void OpenRetryFailErrorPopup()
		{
			// 通信不可の場合即座に表示する
			// リトライが押されても通信を始めませんので
			// keepLastRequestは勝てにfalseとします
			this.keepLastRequest = false;

			// フェードを消し
			UIManager.GetInstance().CreatFadeOpen(null);
			// クルクルを消します(強制)
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
			// エラーダイアログをだす

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetFadeButtonEnabled(false);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetPanelDepth(DEAPTH);
			dialog.SetTitleLabel(GetText("Error_0002"));
			dialog.SetText(GetText("System_0018"));
			// The only action offered is "ReturnToTitle", labeled from System_0006. Unlike the
			// other hand-built dialogs, no contact button is shown.
			dialog.SetReturnMsg(((Component)Toolbox.NetworkManager).gameObject, "ReturnToTitle");
			dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
			dialog.SetButtonText(GetText("System_0006"));
			dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

			this._errorDialog = dialog;
		}

		public void OpenTimeOutErrorPopUp()
		{
			// The timeout, HTTP-status and resource-version dialogs are looked up by string id
			// rather than by numeric result code.
			this._errorDialog = Wizard.ErrorDialog.Dialog.Create("TIMEOUT");
		}

		public void OpenHttpStatusErrorPopUp()
		{
			this._errorDialog = Wizard.ErrorDialog.Dialog.Create("COMMUNICATION");
		}

		public void OpenResourceVersionUpPopUp()
		{
			this._errorDialog = Wizard.ErrorDialog.Dialog.Create("RES_VERSION_UP");
		}

		public void OpenSessionErrorPopUp()
		{
			this._errorDialog = Wizard.ErrorDialog.Dialog.Create(201);
		}
		 
        public bool IsOpenErrorDialog()
        {
            // Reflects only dialogs stored in _errorDialog, and stays true after such a dialog
            // closes itself until CloseErrorDialog runs.
            return this._errorDialog != null;
        }

        public bool isCloseDialogGroupError(int resultCode)
        {
            return NetworkDefine.IsCloseOnlyDialogError(resultCode);
        }

        public void OpenAllMaintenancePopUp(int resultCode, string endTime)
        {
            SystemText systemText = Data.SystemText;

            // A null or empty endTime selects the URGENCY_MAINTENANCE entry, whose body receives
            // the Common_0118 text as its argument. Otherwise the result code's own entry is used,
            // and its body receives endTime converted to local TIME_DATE_LONG form.
            if (String.IsNullOrEmpty(endTime))
            {
                string errorCode = "URGENCY_MAINTENANCE";
                ErrorDialogData		data = Wizard.ErrorDialog.Dialog.FindData(errorCode);
                DialogBase dialog = Wizard.ErrorDialog.Dialog.Create(errorCode);
                dialog.SetText(systemText.Get(data.BodyId, new string[] { systemText.Get("Common_0118") }));

                this._errorDialog = dialog;
            }
            else 
            {
                ErrorDialogData		data = Wizard.ErrorDialog.Dialog.FindData(resultCode);
                DialogBase dialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
                dialog.SetText(systemText.Get(data.BodyId, new string[] { ConvertTime.ToLocal(endTime, ConvertTime.FORMAT.TIME_DATE_LONG) }));

                this._errorDialog = dialog;
            }
        }

        public void OpenStrictServerErrorPopUp(int resultCode)
        {
            this._errorDialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
        }

		public void OpenEachFunctionMaintenancePopUp(int resultCode)
		{
			this._errorDialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
		}

        /// <summary>
        /// ソーシャルサービスからレスポンスが返ってこなかった状態のエラーダイアログ
        /// </summary>
        public void OpenSocialServiceNoResponseErrorPopup()
        {
            SystemText systemText = Data.SystemText;

            DialogBase dialog = Wizard.ErrorDialog.Dialog.Create("SOCIAL_SERVICE_NO_RESPONSE");

            // The social service name becomes the single argument of the table's body text.
            string socialServiceName = SocialServiceUtility.GetSocialServiceName();

            ErrorDialogData		data = Wizard.ErrorDialog.Dialog.FindData("SOCIAL_SERVICE_NO_RESPONSE");

            dialog.SetText(systemText.Get(data.BodyId, new string[] { socialServiceName }));

            this._errorDialog = dialog;
        }

        /// <summary>
        /// エラーダイアログを閉じる
        /// </summary>
        public void CloseErrorDialog()
        {
            // With no stored dialog, this only leaves the field null; with one, it closes that
            // dialog first.
            if (this._errorDialog != null)
            {
                this._errorDialog.Close();
            }

            this._errorDialog = null;
        }
    }
}
