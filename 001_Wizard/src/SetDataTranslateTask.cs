/*
 * Sends the email address entered in the address dialog to the set URL built by
 * NtDataTranslateManager.
 */
using System;
using Cute;
using static Cute.Toolbox;
using Wizard;

public class SetDataTranslateTask : NetworkTask
{
    public SetDataTranslateTask() : base()
    {
    }

    public override String Url
    {
        get
        {
            String url = NtDataTranslateManager.GetInstance().GetSetTranslateInfoUrl();
            return url;
        }
    }

    /// <summary>
    /// Must be called before the task is connected; it replaces Params with one that holds only
    /// email_address.
    /// </summary>
    public void SetParameter(String address)
    {
        SetDataTranslateTaskParam param = new SetDataTranslateTaskParam();
        param.email_address = address;
        Params = param;
    }

    /// <summary>
    /// Adds nothing to base parsing: both branches return the base result unchanged.
    /// </summary>
    protected override int Parse()
    {
        int result = base.Parse();
        if (result != 1)
        {
            return result;
        }
        return result;
    }

    public class SetDataTranslateTaskParam : BaseParam
    {
        public String email_address;
    }
}
