/*
 * HeaderData subtype whose data holds two MailData lists: the current mail list and the mail
 * history list.
 */
using System.Collections.Generic;
using LitJson;
using static Wizard.Data;

public class MailTop : HeaderData
{
	public MailDataDetail data;

	public MailTop()
	{
	}
}

public class MailDataDetail
{
	public List<MailData> mail_data_list;
	public List<MailData> mail_history_list;

	public MailDataDetail()
	{
	}
}
