/*
 * Asks for a user name if PlayerStaticData has none, then sends it with NameUpdateTask and stores
 * it locally on success. An empty entry shows an error dialog whose close reopens the input, so
 * the process loops until a name is sent or input is canceled. IsFinished becomes true only when
 * the confirmation dialog closes; closing the input dialog or any request failure sets IsCanceled
 * instead. The MonoBehaviour passed in runs the network coroutine.
 */
using UnityEngine;
using Wizard.Battle.Tutorial;
using Wizard.Title;

namespace Wizard.Title
{
    public class UserNameInput : ITitleProc
    {
        public bool IsFinished { private set; get; }
        public bool IsCanceled { private set; get; }

        private DialogBase m_dialog = null;
        private MonoBehaviour m_coroutineBehaviour;
        private string m_inputName = string.Empty;

        public UserNameInput(MonoBehaviour coroutineObj)
        {
            m_coroutineBehaviour = coroutineObj;
        }

        /// <summary>
        /// The private parameterless constructor leaves no way to build an instance without the
        /// coroutine host that UpdateName needs.
        /// </summary>
        private UserNameInput() { }

        public void Start()
        {
            // An existing name finishes the process at once without any dialog.
            IsFinished = !string.IsNullOrEmpty(PlayerStaticData.UserName);
            if (IsFinished)
            {
                return;
            }
            SystemText st = Data.SystemText;
            m_dialog = UIManager.GetInstance().CreateInputDialogClose(24, 12, UIInput.KeyboardType.Default);
            m_dialog.SetTitleLabel(st.Get("Title_0001"));
            m_dialog.onPushButton1 = UpdateName;
            // Dismissing the input dialog without choosing counts as a cancel.
            m_dialog.onCloseWithoutSelect = () => { IsCanceled = true; };
            m_dialog.SetPanelDepth(2000);
            m_dialog.InputAreaObjs.labels[0].text = PlayerStaticData.UserName;
            m_dialog.InputAreaObjs.labels[2].text = st.Get("Title_0002");
            // The same 12 that is passed to CreateInputDialogClose is filled into both text
            // entries.
            m_dialog.InputAreaObjs.labels[3].text = st.Get("Title_0024", new string[] { 12.ToString(), })
                + "\n"
                + st.Get("Title_0025", new string[] { 12.ToString() });
        }

        private void UpdateName()
        {
            UIManager.GetInstance().createInSceneLoading(true, false, true, -1);

            m_inputName = m_dialog.InputAreaObjs.labels[0].text;
            if (string.IsNullOrEmpty(m_inputName))
            {
                UIManager.GetInstance().closeInSceneLoading(true);
                SystemText st = Data.SystemText;
                m_dialog = UIManager.GetInstance().CreateDialogClose(false);
                m_dialog.SetTitleLabel(st.Get("Title_0001"));
                m_dialog.SetText(st.Get("Title_0014"), false);
                m_dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                // Reusing Start as the close handler reopens the input dialog; m_dialog is
                // overwritten here and then replaced again by Start.
                m_dialog.OnClose = Start;
                m_dialog.SetPanelDepth(3000);
            }
            else
            {
                // The pre-tutorial step is reported before the name request is sent.
                TutorialBattleMgrBase.ReportSuccessfulActionToServer(UserTutorial.PRE_TUTORIAL_STEP, 1);

                NameUpdateTask nameUpdate = new NameUpdateTask();
                nameUpdate.SetParameter(m_inputName);

                m_coroutineBehaviour.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(nameUpdate, OnNameUpdateFinished, OnNameUpdateFailed, OnNameUpdateErrorCode, true, false, true));
            }
        }

        private void OnNameUpdateFinished(Cute.NetworkTask.ResultCode error)
        {
            UIManager.GetInstance().closeInSceneLoading(true);
            UIManager.GetInstance().DestroyWebView();

            // The name is stored only after the server call succeeds, and the process is finished
            // only after the user closes the confirmation dialog.
            PlayerStaticData.UserName = m_inputName;

            SystemText st = Data.SystemText;
            DialogBase dia = UIManager.GetInstance().CreateDialogClose(false);
            dia.SetTitleLabel(st.Get("Title_0003"));
            dia.SetText(st.Get("Title_0004", new string[] { m_inputName }), false);
            dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dia.SetPanelDepth(2000);
            dia.OnClose = () => { IsFinished = true; };
        }

        /// <summary>
        /// A failed request and an error code are handled the same way: the process cancels and the
        /// loading overlay is closed.
        /// </summary>
        private void OnNameUpdateFailed(Cute.NetworkTask.ResultCode code)
        {
            IsCanceled = true;
            UIManager.GetInstance().closeInSceneLoading(true);
        }

        private void OnNameUpdateErrorCode(int code)
        {
            IsCanceled = true;
            UIManager.GetInstance().closeInSceneLoading(true);
        }
    }
}
