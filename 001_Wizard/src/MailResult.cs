/*
 * Reward subtype that adds one integer mail_id field.
 */
using LitJson;

public class MailResult : Reward
{
	public int mail_id;

	public MailResult()
	{
	}
}
