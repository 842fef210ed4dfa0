/*
 * Asks the server for the email address bound for data transfer and stores it on the
 * NtDataTranslateManager singleton, whose serverUrl also supplies the request URL.
 */
using System;
using Cute;
using static Cute.Toolbox;

public class GetDataTranslateTask : NetworkTask
{
    public GetDataTranslateTask() : base()
    {
    }

    public override String Url
    {
        get
        {
            String url = NtDataTranslateManager.GetInstance().GetTranslateInfoUrl();
            return url;
        }
    }

    protected override int Parse()
    {
        int result = base.Parse();
        // Any result other than 1 is handed back before the response body is read.
        if (result != 1)
        {
            return result;
        }
        String email_address = ResponseData["data"]["email_address"].ToString();
        NtDataTranslateManager.GetInstance().curBindEmail = email_address;
        // An empty address means nothing is bound yet, so isTranslate ends up false.
        if (String.IsNullOrEmpty(email_address))
        {
            NtDataTranslateManager.GetInstance().isTranslate = false;
        }
        else
        {
            NtDataTranslateManager.GetInstance().isTranslate = true;
        }
        return result;
    }
}
