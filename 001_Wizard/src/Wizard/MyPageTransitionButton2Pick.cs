/*
 * Handles the my-page two-pick button: a tap starts a new entry or resumes one, depending on
 * TwoPickData.isJoin. A new entry stacks two dialogs. First comes the entry dialog; its pay choice
 * opens a confirmation dialog with its own panel depth. Confirming closes the entry dialog kept in
 * _entryDialog and switches to the two-pick scene. Both the entry and resume paths set TwoPickUI's
 * static mode and payType before the scene change, so the values are in place when the scene
 * switches.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// マイページの2Pickボタン。
    /// </summary>
    public class MyPageTransitionButton2Pick : MyPageTransitionButton
    {
        [SerializeField] private ArenaCommonEntryDialog _entryDialogPrefab;

        [SerializeField] private ArenaBuyDialog _entryConfirmDialogPrefab;

        /// エントリーのConfirmDialogの深さ
        /// 
        private const int ENTRY_CONFIRM_DIALOG_DEPTH = 10;

        /// <summary>
        /// Kept so the confirm button can close the entry dialog; only that button closes it.
        /// </summary>
        private DialogBase _entryDialog;

        /// <summary>
        /// Read from Data.ArenaData on each access, so isJoin and the costs reflect the latest
        /// data.
        /// </summary>
        private ArenaTwoPickData EntryData
        {
            get { return Data.ArenaData.TwoPickData; }
        }

        protected override void ButtonClickCallback()
        {
            if (EntryData.isJoin == false)
            {
                ShowEntryDialog();
            }
            else
            {
                ShowResumeConfirmDialog();
            }
        }


        #region エントリー処理

        private void ShowEntryDialog()
        {
            SystemText systemText = Data.SystemText;

            DialogBase dialog = UIManager.GetInstance()
                .CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(systemText.Get("Dia_Arena_001_Title"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

            ArenaCommonEntryDialog entryDialogUi =
                Instantiate(_entryDialogPrefab.gameObject).GetComponent<ArenaCommonEntryDialog>();
            // The entry UI gets ShowEntryConfirmDialog as its pay-choice callback and the host
            // dialog it sits in.
            entryDialogUi.Init(systemText.Get("TwoPick_Entry_0001"),
                systemText.Get("Arena_0035"),
                UIManager.WebViewType.NONE,
                EntryData,
                ShowEntryConfirmDialog,
                dialog);
            dialog.SetObj(entryDialogUi.gameObject);

            _entryDialog = dialog;
        }

        private void ShowEntryConfirmDialog(ArenaData.eARENA_PAY payType)
        {
            SystemText systemText = Data.SystemText;

            DialogBase _dialog = UIManager.GetInstance()
                .CreateDialogClose();
            // The confirm dialog gets its own panel depth while the entry dialog stays open behind
            // it.
            _dialog.SetPanelDepth(ENTRY_CONFIRM_DIALOG_DEPTH);
            _dialog.SetTitleLabel(systemText.Get("Arena_0005"));
            _dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            _dialog.SetButtonText(systemText.Get("Dia_Arena_003_Button"));
            _dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            _dialog.onPushButton1 = () =>
            {
                // The entry dialog closes before the scene change begins.
                _entryDialog.Close();
                Entry2Pick(payType);
            };

            GameObject dialog = Instantiate(_entryConfirmDialogPrefab.gameObject);
            _dialog.SetObj(dialog.gameObject);
            ArenaBuyDialog buyDialog = dialog.GetComponent<ArenaBuyDialog>();
            // Ticket, Rupy and Crystal each set up the buy dialog with the cost, the player's
            // holding and Arena_0042. Any other pay type matches no case and leaves the buy dialog
            // unconfigured.
            switch (payType)
            {
                case ArenaData.eARENA_PAY.Ticket:
                    // Only the ticket case also passes an icon sprite name, along with the
                    // two-pick ticket count.
                    buyDialog.SetTicketConfirmDialog(EntryData.ticketCost,
                        PlayerStaticData.UserTwoPickTicketNum,
                        "Arena_0042",
                        "icon_2pick_s");
                    break;
                case ArenaData.eARENA_PAY.Rupy:
                    buyDialog.SetRupyConfirmDialog(EntryData.rupyCost, PlayerStaticData.UserRupyCount, "Arena_0042");
                    break;
                case ArenaData.eARENA_PAY.Crystal:
                    buyDialog.SetClystalConfirmDialog(EntryData.crystalCost,
                        PlayerStaticData.UserCrystalCount,
                        "Arena_0042");
                    break;
            }
        }


        private void Entry2Pick(ArenaData.eARENA_PAY payType)
        {
            // Static fields on TwoPickUI carry the mode and pay type into the two-pick scene, so
            // they are set before the scene change.
            TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK;
            TwoPickUI.payType = payType;

            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick);
        }

        #endregion

        #region レジューム

        private void ShowResumeConfirmDialog()
        {
            SystemText systemText = Data.SystemText;

            DialogBase _dialog = UIManager.GetInstance()
                .CreateDialogClose();
            _dialog.SetTitleLabel(systemText.Get("TwoPick_Resume_0001"));
            _dialog.SetText(systemText.Get("TwoPick_Resume_0002"));
            _dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            _dialog.SetButtonText(systemText.Get("TwoPick_Resume_0003"));
            _dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            // Only the blue button continues; the resume path never shows a pay choice.
            _dialog.onPushButton1 = Resume2Pick;
        }

        private void Resume2Pick()
        {
            TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK;
            // Resume passes None because no pay choice is made on this path.
            TwoPickUI.payType = ArenaData.eARENA_PAY.None;

            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick);
        }

        #endregion
    }
}
