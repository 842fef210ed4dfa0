namespace Wizard.SNS
{
	/// <summary>
	/// Posting to a social network's feed, which the mission list names as Feed; it uses no member
	/// of it.
	/// </summary>
	public static class Feed
	{
	}
}
