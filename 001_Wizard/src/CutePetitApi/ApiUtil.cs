namespace CutePetitApi
{
	/// <summary>
	/// Values that the server's API uses in its answers.
	/// </summary>
	public static class ApiUtil
	{
		/// <summary>
		/// Whether a thing is in use (a default deck's is_available_deck).
		/// </summary>
		public enum UseType
		{
			NotUse = 0,
			Use = 1
		}
	}
}
