/*
 * Handles the my-page button for sealed battle. A click checks the sealed entry data. If the
 * player has not joined, an entry dialog offers pay options. Picking one stacks a confirmation
 * dialog on top, and confirming closes the entry dialog, sends the entry request and opens the
 * sealed view once the request returns. If the player has already joined, a single resume dialog
 * leads straight to the sealed view.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    /// <summary>
    /// シールドバトルの遷移ボタン.
    /// </summary>
    public class MyPageTransitionButtonSealed : MyPageTransitionButton
    {
        [SerializeField]
        private ArenaCommonEntryDialog _entryDialogPrefab;

        [SerializeField]
        private SealedEntryConfirmDialog _entryConfirmDialogPrefab;

        /// <summary>
        /// Panel depth for the confirmation dialog, so that it draws above the entry dialog, which
        /// stays open beneath it.
        /// </summary>
        private const int ENTRY_CONFIRM_DIALOG_DEPTH = 10;
        /// <summary>
        /// Keeps the entry dialog so the confirmation's button can close it. It is replaced on each
        /// ShowEntryDialog call.
        /// </summary>
        private DialogBase _entryDialog;
        /// <summary>
        /// Reads through to the shared arena data on every access, so it reflects the latest stored
        /// my-page response.
        /// </summary>
        public SealedMyPageResponseData SealedMyPageResponseData
        {
            get
            {
                return Data.ArenaData.SealedMyPageResponseData;
            }
        }

        protected override void ButtonClickCallback()
        {
            if (!SealedMyPageResponseData.EntryData.isJoin)
            {
                ShowEntryDialog();
            }
            else
            {
                ShowResumeConfirmDialog();
            }
        }
        
        // エントリー確認ダイアログ.
        private void ShowEntryDialog()
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(systemText.Get("Sealed_Entry_0001"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

            // 中身を作る.
            var entryDialog = UnityEngine.Object.Instantiate(_entryDialogPrefab.gameObject).GetComponent<ArenaCommonEntryDialog>();
            // ShowEntryConfirmDialog is passed as the callback and receives the pay type the
            // player picks. The outer dialog is passed as well.
            entryDialog.Init(
                systemText.Get("Sealed_Entry_0002"),
                systemText.Get("Sealed_Entry_0003"),
                UIManager.WebViewType.SEALED_GACHARATE,
                SealedMyPageResponseData.EntryData,
                ShowEntryConfirmDialog,
                dialog);

            dialog.SetObj(entryDialog.gameObject);
            _entryDialog = dialog;
        }
        
        // 参加の最終確認.
        private void ShowEntryConfirmDialog(ArenaData.eARENA_PAY payType)
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            // 前のダイアログ消さない
            dialog.SetPanelDepth(ENTRY_CONFIRM_DIALOG_DEPTH);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(systemText.Get("Sealed_Entry_0001"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Dia_Arena_003_Button"));
            // No click sound on this button, because EntrySealed plays the decide sound after the
            // request returns.
            dialog.ClickSe_Btn1 = Se.TYPE.NONE;
            dialog.onPushButton1 = () =>
            {
                // _entryDialog is the dialog kept by ShowEntryDialog. payType is captured from
                // this call, so the entry uses the option picked here.
                _entryDialog.Close();
                EntrySealed(payType);
            };

            // 中身を作る.
            var entryConfirmDialog =
                UnityEngine.Object.Instantiate(_entryConfirmDialogPrefab.gameObject)
                    .GetComponent<SealedEntryConfirmDialog>();
            entryConfirmDialog.Init(SealedMyPageResponseData, payType);

            dialog.SetObj(entryConfirmDialog.gameObject);
        }
        
        /// <summary>
        /// シールドバトルへのエントリー.
        /// </summary>
        private void EntrySealed(ArenaData.eARENA_PAY payType)
        {
            // The sound and the view change happen only inside the connection callback, so they
            // follow the request instead of the button press.
            StartCoroutine(NetworkManager.Connect(new SealedEntryTask(payType), resultCode =>
            {
                //SE再生
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
                    
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Sealed);
            }));
        }

        /// <summary>
        /// 参加済みの場合の確認ダイアログ.
        /// </summary>
        private void ShowResumeConfirmDialog()
        {
            var systemText = Data.SystemText;

            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(systemText.Get("Sealed_Resume_0001"));
            dialog.SetText(systemText.Get("Sealed_Resume_0002"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Sealed_Resume_0003"));
            // Here the decide sound plays on the click itself, since resuming changes view at once
            // with no request.
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            dialog.onPushButton1 = ResumeSealed;
        }
        
        private void ResumeSealed()
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Sealed);
        }
    }
}
