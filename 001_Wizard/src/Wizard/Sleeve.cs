/*
 * One sleeve read from a master row of at least three columns; the acquired and new flags are set
 * afterwards.
 */
namespace Wizard
{
	/// <summary>
	/// スリーブマスター1件 (sleeve_id, sleeve_name, is_premium)
	/// </summary>
	public class Sleeve
	{
		public long sleeve_id;
		public string sleeve_name;

		public bool IsPremiumSleeve { get; private set; }
		public bool IsAcquired { get; private set; }
		public bool IsNew { get; private set; }

		public Sleeve(string[] columns)
		{
			sleeve_id = long.Parse(columns[0]);
			sleeve_name = columns[1];
			// Only the exact text "1" marks a premium sleeve; "0" or " 1" does not.
			IsPremiumSleeve = columns[2] == "1";
		}

		public void Acquired() { IsAcquired = true; }
		public void SetNew() { IsNew = true; }
		public void UnsetNew() { IsNew = false; }
	}
}
