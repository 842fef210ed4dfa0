/*
 * Runs the dialog for reporting to management. Child components pass back the chosen report type
 * and typed text through callbacks registered in Start, and Init supplies the parent dialog and
 * battle id. On confirm, the code enforces a 10-minute gap since the last report, a selected type
 * with non-empty text, and the length limit, then opens a confirmation dialog above the parent.
 * Accepting sends BattleReportTask. Its completion stores the report time, shows a completion
 * dialog, closes the parent and, when a battle id was given, sends the last trace log.
 */
using System;

using UnityEngine;

namespace Wizard.UI.ReportToManagement
{
    public class DialogReportToManagement : MonoBehaviour
    {
        [SerializeField] ReportType _reportTypeComp;
        [SerializeField] ReportDetail _reportDetailComp;

        [SerializeField] UISlider _scrollBar;

        /// <summary>
        /// Minimum minutes between reports, measured from the time stored under
        /// LAST_REPORT_DATETIME.
        /// </summary>
        const int REPORTABLE_INTERVAL_MIN = 10;
        const int UNSET_REPORT_TYPE = -1;
        /// <summary>
        /// Passed to Init when there is no battle; OnReportFinished then skips sending the trace
        /// log.
        /// </summary>
        public const long UNSET_BATTLE_ID = -1;


        DialogBase _rootDialog;
        long _battleId;

        /// <summary>
        /// Stays -1 until a toggle is chosen; ReportType sends values starting at 1, so any choice
        /// replaces it.
        /// </summary>
        int _selectedReportType = UNSET_REPORT_TYPE;
        string _inputtedReportDetail;


        void Start()
        {
            _reportTypeComp.AddSelectCallback(ReportTypeSelectCallback);
            _reportDetailComp.AddChangeCallback(ReportDetailChangeCallback);
            _reportDetailComp.AddSelectCallback(ReportDetailSelectCallback);
        }

        void ReportTypeSelectCallback(int selectType)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
            _selectedReportType = selectType;
        }

        void ReportDetailChangeCallback(string inputDetail)
        {
            _inputtedReportDetail = inputDetail;
        }

        void ReportDetailSelectCallback()
        {
            // Selecting the text field moves the scroll bar to value 1.
            _scrollBar.value = 1;
        }


        public void Init(DialogBase rootDialog, long battleId)
        {
            _rootDialog = rootDialog;
            _battleId = battleId;
        }

        public void OnPushConfirmButton()
        {
            DateTime lastAt = DateTime.Parse(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_REPORT_DATETIME));
            TimeSpan span = DateTime.Now - lastAt;
            // A report 7 minutes ago gives 7 < 10 and error 1251; after 10 minutes or more, the
            // remaining checks run.
            if (span.TotalMinutes < REPORTABLE_INTERVAL_MIN)
            {
                ErrorDialog.Dialog.Create(1251);
                return;
            }

            if (_selectedReportType == UNSET_REPORT_TYPE || string.IsNullOrEmpty(_inputtedReportDetail))
            {
                ErrorDialog.Dialog.Create(1252);
                return;
            }

            // Checked here as well, since ReportDetail only colours its counter red and leaves the
            // text uncut.
            if (_inputtedReportDetail.Length > ReportDetail.MAX_INPUT_LENGTH)
            {
                ErrorDialog.Dialog.Create(1253);
                return;
            }

            SystemText text = Wizard.Data.SystemText;

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            // Placing the dialog 5 above the parent's depth draws the confirmation on top of it.
            dialog.SetPanelDepth(_rootDialog.GetPanelDepth() + 5);
            dialog.SetTitleLabel(text.Get("Con_Management_002_Title"));
            dialog.SetText(text.Get("Con_Management_006_Body"), false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(text.Get("Con_Management_004_Button"));

            dialog.onPushButton1 = () =>
            {
                BattleReportTask networkTask = new BattleReportTask();
                networkTask.SetParameter(_battleId, _selectedReportType, _inputtedReportDetail);
                StartCoroutine(Cute.Toolbox.NetworkManager.Connect(networkTask, OnReportFinished));
            };
        }

        void OnReportFinished(Cute.NetworkTask.ResultCode error)
        {
            // Stored whatever the result code is, so the next 10-minute interval starts from this
            // moment.
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_REPORT_DATETIME, DateTime.Now.ToString());

            SystemText text = Wizard.Data.SystemText;
            
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(text.Get("Con_Management_003_Title"));
            dialog.SetText(text.Get("Con_Management_007_Body"), false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            _rootDialog.Close();

            if (_battleId != UNSET_BATTLE_ID)
            {
                LocalLog.SendLastTraceLog(() => {});
            }
        }
    }
}
