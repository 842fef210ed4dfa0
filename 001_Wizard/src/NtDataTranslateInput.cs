/*
 * Checks two email fields that must hold the same address and, once they match, hands the address
 * on for upload. Both fields share one change handler that rewrites a tip label from checkInput.
 * UpLoadEmail runs the same check again before it either calls back or opens an error dialog.
 */
using System;
using System.Text.RegularExpressions;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;

public class NtDataTranslateInput : MonoBehaviour
{
    public UIInput InputEmail1;
    public UIInput InputEmail2;
    public UILabel TxtEmailTitle1;
    public UILabel TxtEmailTitle2;
    public UILabel TxtEmailTip;

    public String EmailAddress;

    private NtDataTranslateInfo info;

    void Start()
    {
        initUI();
        initEventListener();
    }

    private void initUI()
    {
        info = NtDataTranslateManager.GetInstance().TranslateInfo;
        TxtEmailTitle1.text = info.emailAddress1;
        TxtEmailTitle2.text = info.emailAddress2;
        TxtEmailTip.text = String.Empty;
    }

    private void initEventListener()
    {
        EventDelegate.Add(InputEmail1.onChange, onValueChange);
        EventDelegate.Add(InputEmail2.onChange, onValueChange);
    }

    private void onValueChange()
    {
        String tip = checkInput();
        // A mismatch tip is held back while the second field is still empty, so typing only the
        // first address shows nothing. Every other tip is shown as is, including the empty one for
        // valid input.
        if (tip.Equals(info.emailAddressTip1))
        {
            if (!String.IsNullOrEmpty(InputEmail2.value))
            {
                TxtEmailTip.text = checkInput();
            }
            else
            {
                TxtEmailTip.text = String.Empty;
            }
        }
        else
        {
            TxtEmailTip.text = checkInput();
        }
    }

    /// <summary>
    /// Returns an empty string when both addresses are valid and equal. A missing or malformed
    /// first address gives emailAddressTip2. A valid first address that differs from the second
    /// gives emailAddressTip1, and that comparison is case-sensitive.
    /// </summary>
    private String checkInput()
    {
        String result = String.Empty;
        String address1 = InputEmail1.value;
        String address2 = InputEmail2.value;
        if (String.IsNullOrEmpty(address1))
        {
            result = info.emailAddressTip2;
        }
        else if (!Regex.IsMatch(address1, @"(?i)^([a-z0-9\+_\-]+)(\.[a-z0-9\+_\-]+)*@([a-z0-9\-]+\.)+[a-z]{2,6}$"))
        {
            result = info.emailAddressTip2;
        }
        else if (!address2.Equals(address1))
        {
            result = info.emailAddressTip1;
        }
        return result;
    }

    public void UpLoadEmail(Action callback)
    {
        String tip = checkInput();
        if (String.IsNullOrEmpty(tip))
        {
            EmailAddress = InputEmail1.value;
            callback.Call();
        }
        else
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(info.ERROR_TITLE);
            dialog.SetText(tip, false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
            dialog.SetPanelDepth(UIPanel.UIPanelCommonDepthType.DIALOG_MESSAGE);
        }
    }
}
