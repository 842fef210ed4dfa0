/*
 * Carries a mail-read response: a result per mail, the received-reward totals, and a flag for
 * presents still unreceived.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network.Protobuf.Gateway;
using UserItem = Wizard.Scripts.Network.Protobuf.Gateway.UserItem;

public class ReadMail : HeaderData
{
    public ReadMailDetail data;
}

public class ReadMailDetail
{
    public List<MailResult> mail_result_list;
    public List<ReceivedReward> total_recieve_count_list;
    public bool is_unreceived_present;
}
