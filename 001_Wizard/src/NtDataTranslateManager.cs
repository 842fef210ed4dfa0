/*
 * A lazily built singleton that holds the loaded TranslateInfo texts and the bind state reported
 * by GetDataTranslateTask, builds the get and set URLs, and drives the data-transfer dialogs. The
 * consent path runs HongKongMacaoUserConfirm, ConfirmAgreement, TraditionalChineseOnlyAgreement
 * and ShowStatement, each opening the next from its first button. It then reaches ShowAddress,
 * which uploads through SetDataTranslateTask and ends in ShowSuccess, while ShowRebind enters at
 * ShowAddress directly. ShowDortedorStatement gates a one-time notice on a saved FIRST_LOOK flag.
 */
using System;
using System.IO;
using System.Text;
using Cute;
using static Cute.Toolbox;
using Wizard;
using LitJson;

public class NtDataTranslateManager
{
    private static NtDataTranslateManager instance = null;
    /// <summary>
    /// GetTranslateInfo replaces this, so dialogs opened after that call read the reloaded texts.
    /// </summary>
    public NtDataTranslateInfo TranslateInfo;
    /// <summary>
    /// Set by GetDataTranslateTask.Parse: true when the server returned a non-empty bound address.
    /// </summary>
    public Boolean isTranslate;
    /// <summary>
    /// The last bound address from the server; it is filled into the rebind and reject-login texts.
    /// </summary>
    public String curBindEmail = String.Empty;
    /// <summary>
    /// A save-data key; any non-empty stored value means the main notice has already been shown.
    /// </summary>
    public const String FIRST_LOOK = @"FIRST_LOOK";
    //同一邮箱
    public const int RC_ZENVALOR_DATA_TRANSACTION_SAME_EMAIL = 99401;
    //返回异常接口
    public const int RC_ZENVALOR_DATA_TRANSACTION_RESPONE_ERROR = 99402;
    //该邮箱不支持绑定
    public const int RC_ZENVALOR_DATA_TRANSACTION_MAIL_ERROR = 99403;
    //请求频率过高
    public const int RC_ZENVALOR_DATA_TRANSACTION_FREQUENTCY = 99404;
    //超过每天最大绑定次数
    public const int RC_ZENVALOR_DATA_TRANSACTION_DAILY_MAX = 99405;
    public const int RC_ZENVALOR_DATA_TRANSACTION_SYS_ERROR = 99406;
    public const int RC_ZENVALOR_DATA_TRANSACTION_CURL_ERROR = 99407;
    public const int RC_ZENVALOR_DATA_TRANSACTION_UNKNOWN_ERROR = 99408;

    private NtDataTranslateManager()
    {
        TranslateInfo = NtDataTranslateInfo.Init();
    }

    /// <summary>
    /// Creates the instance on the first call and returns that same object afterwards; its
    /// constructor loads TranslateInfo.
    /// </summary>
    public static NtDataTranslateManager GetInstance()
    {
        if (instance == null)
        {
            instance = new NtDataTranslateManager();
        }
        return instance;
    }

    /// <summary>
    /// serverUrl is joined to the path with no separator, so it must already end with one.
    /// </summary>
    public String GetTranslateInfoUrl()
    {
        return String.Format("{0}{1}", TranslateInfo.serverUrl, "zenvalor_data_transaction/get_email_address");
    }

    public String GetSetTranslateInfoUrl()
    {
        return String.Format("{0}{1}", TranslateInfo.serverUrl, "zenvalor_data_transaction/set_email_address");
    }

    public Boolean CheckViewCanShow()
    {
        return false;
    }

    /// <summary>
    /// Reloads the texts, relabels the shared translate button, shows it only when CheckViewCanShow
    /// is true, and then runs the callback.
    /// </summary>
    public void GetTranslateInfo(Action callBack = null)
    {
        TranslateInfo = NtDataTranslateInfo.Init();
        NtDataTranslate.Instance.TxtTranslate.text = TranslateInfo.buttonTitle;

        if (GetInstance().CheckViewCanShow())
            NtDataTranslate.Instance.BtnTranslate.SetActive(true);
        else
            NtDataTranslate.Instance.BtnTranslate.SetActive(false);

        callBack.Call();
    }

    public void ShowStatement()
    {
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetTitleLabel(TranslateInfo.titleStatement);
        dialog.SetText(TranslateInfo.containStatement, false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetSize(DialogBase.Size.XL);
        dialog.SetButtonText(TranslateInfo.button_id1, TranslateInfo.button_id2);
        dialog.onPushButton1 = delegate ()
        {
            ShowAddress();
        };
    }

    public void HongKongMacaoUserConfirm()
    {
        SystemText systemText = Wizard.Data.SystemText;
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetTitleLabel(systemText.Get("Account_0142"));
        dialog.SetText(systemText.Get("Account_0143"), false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetButtonText(systemText.Get("Common_0001"), systemText.Get("Common_0002"));
        dialog.onPushButton1 = delegate ()
        {
            ConfirmAgreement();
        };
    }

    public void ConfirmAgreement()
    {
        SystemText systemText = Wizard.Data.SystemText;
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetTitleLabel(systemText.Get("Account_0138"));
        dialog.SetText(systemText.Get("Account_0139"), false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetButtonText(systemText.Get("Common_0001"), systemText.Get("Common_0002"));
        dialog.onPushButton1 = delegate ()
        {
            TraditionalChineseOnlyAgreement();
        };
    }

    public void TraditionalChineseOnlyAgreement()
    {
        SystemText systemText = Wizard.Data.SystemText;
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetTitleLabel(systemText.Get("Account_0140"));
        dialog.SetText(systemText.Get("Account_0141"), false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetButtonText(systemText.Get("Common_0001"), systemText.Get("Common_0002"));
        dialog.onPushButton1 = delegate ()
        {
            ShowStatement();
        };
    }

    public void ShowAddress()
    {
        // Makes a fresh copy of the input prefab on each call, which the dialog then hosts through
        // SetObj.
        NtDataTranslateInput dataInput = (NtDataTranslateInput)UnityEngine.Object.Instantiate(NtDataTranslate.Instance.InputObj);
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetTitleLabel(TranslateInfo.titleEmail);
        dialog.SetText(String.Empty, false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
        // Keeps the dialog open on button one so a rejected address can be corrected in place; it
        // is closed only from the network callback.
        dialog.isNotCloseWindowButton1 = true;
        dialog.SetSize(DialogBase.Size.XL);
        dialog.SetButtonText(TranslateInfo.button_id3);
        dialog.onPushButton1 = delegate ()
        {
            // UpLoadEmail calls back only when the input checks pass; otherwise it opens its own
            // error dialog and nothing is sent.
            dataInput.UpLoadEmail(delegate ()
            {
                SetDataTranslateTask task = new SetDataTranslateTask();
                task.SetParameter(dataInput.EmailAddress);
                Toolbox.NetworkManager.StartCoroutine(
                    Toolbox.NetworkManager.Connect(
                        task,
                        (NetworkTask.ResultCode resultCode) =>
                        {
                            // The result code is not read here: when the connection reports back,
                            // the success dialog opens and the held-open address dialog closes.
                            ShowSuccess();
                            dialog.Close();
                            return;
                        }
                        , null)
                );
            }
            );
        };
        dialog.SetObj(dataInput.gameObject);
    }

    public void ShowSuccess()
    {
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetTitleLabel(TranslateInfo.titleSuccess);
        dialog.SetText(TranslateInfo.containSuccess, false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dialog.SetSize(DialogBase.Size.XL);
        dialog.SetButtonText(TranslateInfo.button_id4);
    }

    public void ShowRebind()
    {
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetTitleLabel(TranslateInfo.titleRebind);
        // containRebind is a format string, and curBindEmail is its argument {0}.
        dialog.SetText(String.Format(TranslateInfo.containRebind, curBindEmail), false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetSize(DialogBase.Size.XL);
        dialog.SetButtonText(TranslateInfo.button_id5, TranslateInfo.button_id6);
        dialog.onPushButton1 = delegate ()
        {
            ShowAddress();
        };
    }

    public void ShowRejectLogin(Action callback = null)
    {
        // The same 330 is also passed, as text, to SetVisibleContactButton together with false.
        DialogBase dialog = Wizard.ErrorDialog.Dialog.Create(330);
        dialog.SetTitleLabel(TranslateInfo.titleTip);
        dialog.SetText(String.Format(TranslateInfo.containTip, curBindEmail), false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dialog.SetSize(DialogBase.Size.XL);
        dialog.SetButtonText(TranslateInfo.button_id7);
        dialog.SetVisibleContactButton(false, 330.ToString());
        // The caller's callback runs only from the OK button, after the tip is dismissed.
        dialog.onPushButton1 = delegate ()
        {
            callback.Call();
        };
    }


    /// <summary>
    /// When CheckViewCanShow is false, the button is hidden and the callback runs at once.
    /// Otherwise the notice is shown only while FIRST_LOOK is unset, and once it has been seen the
    /// callback runs directly.
    /// </summary>
    public void ShowDortedorStatement(Action callback, Boolean fromTitle = false)
    {
        if (GetInstance().CheckViewCanShow())
        {
            NtDataTranslate.Instance.BtnTranslate.SetActive(true);
        }
        else
        {
            NtDataTranslate.Instance.BtnTranslate.SetActive(false);
            callback.Call();
            return;
        }
        String info = Toolbox.SavedataManager.GetString(FIRST_LOOK);
        if (String.IsNullOrEmpty(info))
        {
            ShowMainNotice(callback, fromTitle);
        }
        else
        {
            callback.Call();
        }
    }

    public void ShowMainNotice(Action callback, Boolean fromTitle = false)
    {
        // From the title screen, the notice is skipped unless the tutorial is cleared and the
        // saved LANG_SETTING is "Eng" or "Cht". For example, "Eng" with the tutorial not cleared
        // calls back at once. A skipped notice leaves FIRST_LOOK unset, so it is checked again
        // next time.
        if (fromTitle)
        {
            String language = Toolbox.SavedataManager.GetString("LANG_SETTING");
            if (!GameStartCheckTask.IsTutorialClear || (language != "Eng" && language != "Cht"))
            {
                callback.Call();
                return;
            }
        }
        SystemText systemText = Wizard.Data.SystemText;
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetTitleLabel(systemText.Get("Account_0111"));
        dialog.SetText(systemText.Get("Account_0112"), false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dialog.SetSize(DialogBase.Size.XL);
        // The callback waits for the OK button, so the caller's flow resumes only after the notice
        // is closed.
        dialog.onPushButton1 = delegate ()
        {
            callback.Call();
        };
        dialog.SetOnClickUrl();
        // The notice is marked as seen as soon as the dialog is created, not when it is dismissed.
        Toolbox.SavedataManager.SetString(FIRST_LOOK, "1");
    }

}
