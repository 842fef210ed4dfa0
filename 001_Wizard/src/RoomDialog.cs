/*
 * Queues room dialogs so they appear one at a time. CreateDialog builds an OK-button dialog, hides
 * it and pushes it on a stack; DispDialog later pops and shows the most recently pushed one, but
 * only when creation is permitted and no dialog is already on display. _dialogCommon tracks the
 * last created or assigned dialog, which CloseDialog closes and CreateDialog closes before
 * replacing it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomDialog
{
    [HideInInspector]
    public bool PermissionDialogCreate = true;
    protected DialogBase _nowDispDialog;
    protected Stack<DialogBase> DialogStack = new Stack<DialogBase>();
    private const int DIALOG_DEPTH = 3;

    protected DialogBase _dialogCommon { get; set; }

    public DialogBase CreateDialog(string title, string msg, GameObject setObject = null)
    {
        // Closing first means only one common dialog is kept at a time; the previous one is closed
        // before the new one takes its place.
        this.CloseDialog();
        this._dialogCommon = UIManager.GetInstance().CreateDialogClose(false);
        this._dialogCommon.SetTitleLabel(title);
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
        // When the dialog starts closing, RoomBase re-evaluates the back-key state, so the flag
        // forced on above is not left as it is.
        this._dialogCommon.OnCloseStart = () => Wizard.RoomMatch.RoomBase.GetInstance().UpdateBackKeyEnable();
        if (msg != null)
        {
            this._dialogCommon.SetText(msg, false);
        }
        if (setObject != null)
        {
            this._dialogCommon.SetObj(setObject);
        }
        this._dialogCommon.SetPanelDepth(3);
        this._dialogCommon.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        this.PushDialogStack(this._dialogCommon);
        return this._dialogCommon;
    }

    public void PushDialogStack(DialogBase inDialog)
    {
        this.DialogStack.Push(inDialog);
        // A pushed dialog stays hidden until DispDialog pops it; because the stack is last-in
        // first-out, the newest queued dialog is shown first.
        inDialog.SetActive(false);
    }

    public void SetAutoCloseDialog(DialogBase dialog)
    {
        // The given dialog becomes the one that CloseDialog and the next CreateDialog will close.
        this._dialogCommon = dialog;
    }

    public void CloseDialog()
    {
        if (this._dialogCommon != null)
        {
            this._dialogCommon.Close();
        }
    }

    public void DispDialog()
    {
        if (PermissionDialogCreate && _nowDispDialog == null && DialogStack.Count != 0)
        {
            this._nowDispDialog = this.DialogStack.Pop();
            if (this._nowDispDialog != null)
            {
                this._nowDispDialog.SetActive(true);
            }
        }
    }
}
