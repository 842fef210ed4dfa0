/*
 * Sets the label to a mail item's remaining time when limit_type is 1, and otherwise to system
 * text Mail_0030; when mailData is null, UpdateTime leaves the label unchanged.
 */
using System;

public class TimeLeftUpdate : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    public UILabel timeLeft;

    [NonSerialized]
    public MailData mailData;

    public void UpdateTime()
    {
        if (mailData != null)
        {
            var system = Wizard.Data.SystemText;

            //期限付き
            if(mailData.limit_type == 1)
            {
                timeLeft.text = Mail.GetTimeLeft(mailData.reward_limit_time);
            }
            else
            {
                timeLeft.text = system.Get("Mail_0030");    //期限無限
            }
        }
    }
}
