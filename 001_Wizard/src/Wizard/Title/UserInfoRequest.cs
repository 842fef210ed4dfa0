/*
 * Shows a centered loading indicator, sends a LoadTask through the coroutine host passed in, and
 * parses the returned card master data. It is finished only after the parse callback runs;
 * failures go to the shared BaseTask handlers, it never reports cancel, and the indicator is not
 * closed here.
 */
using Cute;
using UnityEngine;
using Wizard.Title;

namespace Wizard.Title
{
    public class UserInfoRequest : ITitleProc
    {
        public bool IsFinished { private set; get; }
        public bool IsCanceled { get { return false; } }

        private readonly MonoBehaviour m_coroutineObj;

        public UserInfoRequest(MonoBehaviour coroutineObj)
        {
            m_coroutineObj = coroutineObj;
        }

        public void Start()
        {
            UIManager.GetInstance().createInSceneCenterLoading(false, false, false, Data.SystemText.Get("System_0053"));
            LoadTask loadTask = new LoadTask();
            loadTask.SetParameter();
            m_coroutineObj.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(loadTask, (result) =>
            {
                CardMaster.ParseCardMaster(loadTask.CardMasterData, () =>
                {
                    IsFinished = true;
                });

            }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, false));
        }
    }
}
