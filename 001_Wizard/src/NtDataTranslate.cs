/*
 * Drives a translate button on the title screen: Start publishes the static Instance, hooks the
 * button and asks the manager for translate info, and each allowed click runs a network task whose
 * completion opens either the rebind view or a notice.
 */
using UnityEngine;

public class NtDataTranslate : MonoBehaviour
{
    [SerializeField]
    private TitleUI _titleUI;

    public GameObject BtnTranslate;
    public NtDataTranslateInput InputObj;
    public UILabel TxtTranslate;

    /// <summary>
    /// Assigned only in initUI during Start, so it stays null before Start and each later instance
    /// replaces it.
    /// </summary>
    public static NtDataTranslate Instance;

    private void Start()
    {
        initUI();

        requestData();
    }

    private void initUI()
    {
        Instance = this;

        initEventListener();
    }

    private void initEventListener()
    {
        //btn translate click
        UIEventListener.Get(BtnTranslate).onClick = onClickTranslate;
    }

    private void requestData()
    {
        NtDataTranslateManager.GetInstance().GetTranslateInfo();
    }

    #region button event
    private void onClickTranslate(GameObject btn)
    {
        // While the title UI blocks clicks, the click is dropped and no task starts.
        if (!_titleUI.IsEnableClickButton())
        {
            return;
        }

        GetDataTranslateTask task = new GetDataTranslateTask();
        StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (result) =>
        {
            var nt_data_translate_manager = NtDataTranslateManager.GetInstance();

            // The manager's flag is read only after the task completes, inside the callback.
            if (nt_data_translate_manager.isTranslate)
            {
                nt_data_translate_manager.ShowRebind();
            }
            else
            {
                // The confirmation call runs only from the notice's callback, not immediately.
                nt_data_translate_manager.ShowMainNotice(() => { nt_data_translate_manager.HongKongMacaoUserConfirm(); }, false);
            }
        } ));
    }
    #endregion
}
