/*
 * Button handlers for a contact menu: each plays the decide sound, opens the next dialog, then
 * closes the dialog passed to SetDialog, which must be set first.
 */
using UnityEngine;

namespace Wizard.UI
{
  namespace Dialog
  {
    // ダイアログを閉じずに遷移できるように分離
    public class DialogContactMenu : MonoBehaviour
    {
      DialogBase _dialog;

      public void SetDialog(DialogBase dialog)
      {
        _dialog = dialog;
      }

      public void OnBtnContact()
      {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        UIManager.GetInstance().CreateSupportDialog(null);
        _dialog.Close();
      }

      public void OnBtnReport()
      {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        UIManager.GetInstance().CreateReportToManagementDialog();
        _dialog.Close();
      }
    }
  }
}
